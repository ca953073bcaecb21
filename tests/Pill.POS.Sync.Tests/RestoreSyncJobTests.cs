/*
 * Runs a full RestoreSyncJob after emptying the sync action, organization and product form tables,
 * then checks the rows it wrote and the one results post it sends to head office. The static using
 * brings in Sql, Query and Posted from MainSyncJobTests.
 */
using Newtonsoft.Json.Linq;
using Pill.POS.Sync.Logics.Jobs;
using Pill.POS.Sync.Logics.Managers.Models;
using System.IO;
using System.Linq;
using Xunit;
using static Pill.POS.Sync.Tests.MainSyncJobTests;

namespace Pill.POS.Sync.Tests
{
    [Collection("StandIns")]
    public class RestoreSyncJobTests
    {
        private readonly StandIns standIns;

        public RestoreSyncJobTests(StandIns standIns) => this.standIns = standIns;

        [Fact]
        public void ARestoreWritesOrganizationsAndReferencesThenStopsAtThePriceSalesTypeStepAndPostsItsResults()
        {
            standIns.RegisterTill();
            // Clearing these tables first means any partner and product form rows found afterwards
            // can only come from this restore.
            Sql("DELETE FROM SyncActions; DELETE FROM Organization.Address; DELETE FROM Organization.BusinessPartnerType; DELETE FROM Organization.BusinessPartner; DELETE FROM ProductForm");
            // Counting the posts before the run lets the test require exactly one new post.
            var posted = Posted(standIns).Length;

            new RestoreSyncJob().Execute();

            Assert.Equal(posted + 1, Posted(standIns).Length);
            var results = JArray.Parse(File.ReadAllText(Posted(standIns).Last()));
            // The first posted result is the app requirement step. The last is a failed
            // FinanceReferences step, which is where the run is expected to stop.
            Assert.Equal("8.2 AppMinimumRequirement Update", (string)results.First["ServiceType"]);
            Assert.False((bool)results.Last["IsSuccess"]);
            Assert.Equal((int)SyncGroup.FinanceReferences, (int)results.Last["Group"]);
            Assert.Equal(new[] { "A001", "S100" }, Query<string>("SELECT SapCode FROM Organization.BusinessPartner ORDER BY SapCode"));
            Assert.Equal(72, Query<long>("ReplicationMaxRowVersion").Single());
            Assert.Equal(new[] { "SYR", "TAB" }, Query<string>("SELECT SapCode FROM ProductForm ORDER BY SapCode"));
        }
    }
}
