/*
 * Checks rules shared by the sync steps, using the Sql, Query and Posted helpers from
 * MainSyncJobTests. A reference service is expected to page from its local maximum row version
 * until head office returns an empty page. A failing gate step is expected to end the main job
 * early, with the posted results naming that step. An HTTP error is expected to turn each step
 * result into a failure that carries the response body.
 */
using Newtonsoft.Json.Linq;
using Pill.POS.Sync.Logics.Jobs;
using Pill.POS.Sync.Logics.Jobs.POS;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Services.References;
using System.IO;
using System.Linq;
using Xunit;
using static Pill.POS.Sync.Tests.MainSyncJobTests;

namespace Pill.POS.Sync.Tests
{
    [Collection("StandIns")]
    public class SyncRulesTests
    {
        private readonly StandIns standIns;

        public SyncRulesTests(StandIns standIns) => this.standIns = standIns;

        [Fact]
        public void AReferenceServicePagesFromTheLocalMaximumUntilAnEmptyPage()
        {
            standIns.RegisterTill();
            // With the table empty, the local maximum is 0, so the first request starts there.
            Sql("DELETE FROM ProductGroup");

            var result = new SyncProductGroupService(TokenManager.GetToken()).Syncronize(SyncGroup.References);

            Assert.True(result.IsSuccess, result.Message.ToString());
            // The expected log shows three rows received from version 0, then an empty page
            // requested from 123, the highest version received, which ends the paging.
            Assert.Equal(new[] { "Row Version: [0] - Total received data ProductGroup: [3] ", "Row Version: [123] - Total received data ProductGroup: [0] " },
                result.Message.ToString().Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.StartsWith("Row Version")));
            Assert.Equal(new long[] { 121, 122, 123 }, Query<long>("SELECT RowVersionValue FROM ProductGroup ORDER BY RowVersionValue"));
        }

        [Fact]
        public void AFailedGateStepIsReportedAndEndsTheRunBeforeTheLaterSteps()
        {
            standIns.RegisterTill();
            // The second head office action is already recorded on the till, so the before-sync step fails on it.
            Sql("DELETE FROM SyncActions; DELETE FROM Organization.Region");
            Sql("INSERT INTO SyncActions (SyncActionGuid, TypeValue, Number, Name, ActionType, OCounter) VALUES ('6a2e8d4c-7b1f-4e3a-9c5d-2f8b6e1a4d02', 1, 2, 'recorded', 1, 1)");
            // Counting the posts before the run lets the test require exactly one new results
            // post.
            var posted = Posted(standIns).Length;

            new MainSyncJob().Execute();
            // Removed right after the run, so the recorded action cannot affect later tests.
            Sql("DELETE FROM SyncActions");

            Assert.Equal(posted + 1, Posted(standIns).Length);
            var results = JArray.Parse(File.ReadAllText(Posted(standIns).Last()));
            Assert.Equal("BeforeSyncActionService", (string)results.Last["ServiceType"]);
            Assert.False((bool)results.Last["IsSuccess"]);
            Assert.Contains("Bu Action Sistemde Kurulmuştur!", (string)results.Last["Message"]);
            // No regions are expected to arrive, which shows that the steps after the gate did not
            // run.
            Assert.Empty(Query<string>("SELECT SapCode FROM Organization.Region"));
        }

        [Fact]
        public void AnHttpErrorOfAStepMarksItsResultFailedWithTheBodyInItsMessage()
        {
            // An invalid token is passed instead of registering, so head office is expected to
            // reject each call.
            var results = AppRequirementsJob.Execute("not-a-token");

            Assert.All(results, r => Assert.False(r.IsSuccess));
            Assert.Contains("Unauthorized", results[1].Message.ToString());
            Assert.Contains("A bearer token from sapconnector/token is required", results[1].Message.ToString());
        }
    }
}
