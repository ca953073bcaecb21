/*
 * Runs the main sync job and single services against the local database and the StandIns fixture,
 * which keeps each body posted to the head office as a file under its store folder. Each test
 * clears its tables with SQL, seeds the rows it needs, runs one job or service, and then asserts
 * on the rows left behind and on the count and contents of the posted files. The static helpers
 * Posted, Sql and Query at the end are shared with other test classes through a static using. Each
 * helper opens and disposes its own connection from DatabaseConnectionManager.
 */
using Dapper;
using Newtonsoft.Json.Linq;
using Pill.POS.Sync.Logics.Jobs;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Services.POS;
using Pill.POS.Sync.Logics.Services.POS.HR;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using Xunit;

namespace Pill.POS.Sync.Tests
{
    /// <summary>
    /// Test classes in the same xUnit collection share one fixture instance and never run in
    /// parallel, so they do not race over the same tables and folders.
    /// </summary>
    [Collection("StandIns")]
    public class MainSyncJobTests
    {
        private readonly StandIns standIns;

        public MainSyncJobTests(StandIns standIns) => this.standIns = standIns;

        [Fact]
        public void ARunWritesOrganizationsAndReferencesThenStopsAtThePriceSalesTypeStepAndPostsItsResults()
        {
            standIns.RegisterTill();
            Sql("DELETE FROM AppMinimumRequirement; DELETE FROM SyncActions; DELETE FROM Organization.Region; DELETE FROM Organization.BusinessPartner; DELETE FROM ProductGroup");
            // Taking the count first lets the test expect exactly one new result file, however
            // many earlier tests have already posted.
            var posted = Posted(standIns).Length;

            new MainSyncJob().Execute();

            Assert.Equal(posted + 1, Posted(standIns).Length);
            // Posted sorts the file names, so Last is the file that sorts highest, which the test
            // reads as the results of this run.
            var results = JArray.Parse(File.ReadAllText(Posted(standIns).Last()));
            // The first result must be the successful Ping group, and the last must be the failed
            // FinanceReferences group, the step where the run stops.
            Assert.True((bool)results.First["IsSuccess"]);
            Assert.Equal((int)SyncGroup.Ping, (int)results.First["Group"]);
            Assert.False((bool)results.Last["IsSuccess"]);
            Assert.Equal((int)SyncGroup.FinanceReferences, (int)results.Last["Group"]);
            Assert.Contains(results, r => (string)r["ServiceType"] == "SyncProductGroupService" && (bool)r["IsSuccess"]);
            Assert.Equal(new[] { "SAM", "TAS" }, Query<string>("SELECT SapCode FROM Organization.Region ORDER BY SapCode"));
            Assert.Equal(new[] { "A001", "S100" }, Query<string>("SELECT SapCode FROM Organization.BusinessPartner ORDER BY SapCode"));
            Assert.Equal(new[] { "G01", "G02", "G03" }, Query<string>("SELECT SapCode FROM ProductGroup ORDER BY SapCode"));
            // Only SyncActions rows with ExecuteResult = 1 are read; ordered by Number, their
            // RowVersionValue must be 1 and then 2.
            Assert.Equal(new long[] { 1, 2 }, Query<long>("SELECT RowVersionValue FROM SyncActions WHERE ExecuteResult = 1 ORDER BY Number"));
            Assert.Equal(new[] { false, false }, Query<bool>("SELECT IsOnlyAfterWorkingHours FROM AppMinimumRequirement"));
        }

        [Fact]
        public void DBCorrectionMarksWriteOffsWithAllTheirItemsSavedAndZeroesThePaidAmountOfOldShifts()
        {
            Sql("DELETE FROM DocumentWriteOff; DELETE FROM DocumentWriteOffLineItem; DELETE FROM DocumentShift");
            // The two write-offs are told apart by ItemsCount: the first expects 1 line and the
            // second expects 2, but the next insert gives each of them only one line.
            Sql("INSERT INTO DocumentWriteOff (DocumentWriteOffGuid, ItemsCount, IsSuccess) VALUES ('5d1c8a52-0c1f-4d8e-9b43-0a1e2f3b4c01', 1, 0), ('5d1c8a52-0c1f-4d8e-9b43-0a1e2f3b4c02', 2, 0)");
            Sql("INSERT INTO DocumentWriteOffLineItem (DocumentWriteOffLineItemGuid, DocumentWriteOffGuid) VALUES (NEWID(), '5d1c8a52-0c1f-4d8e-9b43-0a1e2f3b4c01'), (NEWID(), '5d1c8a52-0c1f-4d8e-9b43-0a1e2f3b4c02')");
            // Shift 1 is dated three days back and counts as old; shift 2 is dated today and must
            // keep its amount.
            Sql("INSERT INTO DocumentShift (Id, DocumentDate, PaidAmount) VALUES (1, DATEADD(DAY, -3, GETDATE()), 50), (2, GETDATE(), 70)");

            new Logics.Services.DBCorrection.DBCorrection().Excute();

            // Ordered by ItemsCount, the write-off whose single line is saved turns true, while
            // the one with 1 of its 2 lines saved stays false.
            Assert.Equal(new[] { true, false }, Query<bool>("SELECT IsSuccess FROM DocumentWriteOff ORDER BY ItemsCount"));
            // Ordered by DocumentDate, the old shift's PaidAmount goes from 50 to 0 and today's
            // stays at 70.
            Assert.Equal(new[] { 0m, 70m }, Query<decimal>("SELECT PaidAmount FROM DocumentShift ORDER BY DocumentDate"));
        }

        [Fact]
        public void AppVersionHistoryPostsTheUnsentRowsAndMarksThemSent()
        {
            standIns.RegisterTill();
            Sql("DELETE FROM AppVersionHistory");
            Sql("INSERT INTO AppVersionHistory (AppVersionHistoryGuid, ShopSapCode, AppName, AppVersion, HostName, CreatedOn) VALUES (NEWID(), 'A001', 'Pill.POS', '1.4.0', 'KASSA1', GETDATE()), (NEWID(), 'A001', 'Pill.POS.Sync', '2.1.0', 'KASSA1', GETDATE())");
            var folder = Path.Combine(standIns.Store, "headoffice", "updateappversionhistory");
            // The folder only appears after the first post, so a missing folder counts as zero
            // files.
            var posted = Directory.Exists(folder) ? Directory.GetFiles(folder).Length : 0;

            var result = new AppVersionHistoryService(TokenManager.GetToken()).Syncronize(SyncGroup.Actions);

            Assert.True(result.IsSuccess, result.Message.ToString());
            // The newest body by file name must be a JSON array that holds both unsent rows.
            var body = JArray.Parse(File.ReadAllText(Directory.GetFiles(folder).OrderBy(f => f).Last()));
            Assert.Equal(posted + 1, Directory.GetFiles(folder).Length);
            Assert.Equal(new[] { "Pill.POS", "Pill.POS.Sync" }, body.Select(r => (string)r["AppName"]).OrderBy(n => n));
            Assert.Equal(new[] { true, true }, Query<bool>("SELECT IsSent FROM AppVersionHistory"));
        }

        [Fact]
        public void HRSavesTheEmployeesAsTillUsersOnlyWhenTheDatabaseHoldsThePartnerItChecks()
        {
            standIns.RegisterTill();
            // Deletes the partner row so that the first sync runs without the partner the service
            // checks for.
            Sql("DELETE FROM POS.PS_USER; DELETE FROM Organization.BusinessPartner WHERE BusinessPartnerCode = '8993388155008'");
            // Without that partner the sync still reports success, but it writes no till users.
            Assert.True(new HRService(TokenManager.GetToken()).Syncronize(SyncGroup.Other).IsSuccess);
            Assert.Empty(Query<string>("SELECT Name FROM POS.PS_USER"));

            Sql("INSERT INTO Organization.BusinessPartner (BusinessPartnerGuid, BusinessPartnerCode, RowVersionValue) VALUES (NEWID(), '8993388155008', 0)");
            var result = new HRService(TokenManager.GetToken()).Syncronize(SyncGroup.Other);
            // The partner row is deleted right after the sync, so later tests find the table as it
            // was before.
            Sql("DELETE FROM Organization.BusinessPartner WHERE BusinessPartnerCode = '8993388155008'");

            Assert.True(result.IsSuccess, result.Message.ToString());
            Assert.Equal(new[] { "Азиз", "Дилноза" }, Query<string>("SELECT Name FROM POS.PS_USER ORDER BY Name"));
            // The highest RowVersion among the saved users must be 82.
            Assert.Equal(82, Query<long>("SELECT MAX(RowVersion) FROM POS.PS_USER").Single());
        }

        /// <summary>
        /// Returns the posted sync-result files sorted by name, or an empty array when nothing has
        /// been posted yet, so callers can compare counts before and after a run.
        /// </summary>
        internal static string[] Posted(StandIns standIns)
        {
            var folder = Path.Combine(standIns.Store, "headoffice", "api_syncresult");
            return Directory.Exists(folder) ? Directory.GetFiles(folder).OrderBy(f => f).ToArray() : new string[0];
        }

        /// <summary>
        /// Runs one statement on a new connection that is disposed on return; one call can run
        /// several statements joined by semicolons.
        /// </summary>
        internal static void Sql(string sql, object param = null)
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
                connection.Execute(sql, param);
        }

        /// <summary>
        /// Returns the rows as an array, so callers can compare them with Assert.Equal against
        /// array literals or call Single.
        /// </summary>
        internal static T[] Query<T>(string sql, object param = null)
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
                return connection.Query<T>(sql, param).ToArray();
        }
    }
}
