using Dapper;
using Pill.POS.Sync.Logics.Jobs.Batch;
using Pill.POS.Sync.Logics.Managers;
using System;
using System.Linq;
using Xunit;

namespace Pill.POS.Sync.Tests
{
    /// <summary>
    /// Tests in one xUnit collection run one at a time and share one StandIns instance, so the
    /// database and the head-office store are never used by two tests at once.
    /// </summary>
    [Collection("StandIns")]
    public class BatchSyncTests
    {
        private readonly StandIns standIns;

        public BatchSyncTests(StandIns standIns) => this.standIns = standIns;

        [Fact]
        public void BatchJobPostsThePendingOperationsUnderTheTillsSapCodeAndMarksThemSynced()
        {
            // The till is registered before a token is requested, the same order Token() keeps in
            // the other test classes.
            standIns.RegisterTill();
            Guid pending = Guid.NewGuid(), synced = Guid.NewGuid();
            using (var connection = Stored.Database())
            {
                // The table is emptied so that the final count of unsynced rows depends only on
                // the two rows inserted here.
                connection.Execute("DELETE FROM Batch.BatchOperation");
                // One row is pending (IsSynced 0) and one is already synced (1). Only the pending
                // row may appear in the posted body.
                connection.Execute(@"INSERT INTO Batch.BatchOperation (BatchOperationGuid, ProductBatchGuid, QuantityOut, IsSynced)
                    VALUES (@pending, @pending, 2, 0), (@synced, @synced, 1, 1)", new { pending, synced });

                var result = BatchSyncJob.Execute(TokenManager.GetToken()).Single();

                Assert.True(result.IsSuccess, result.Message.ToString());
                // Posted bodies build up in the shared store over many runs, so the last one is
                // taken as this run's post.
                var body = Stored.Bodies(standIns, "api/documents/batch").Last();
                Assert.Contains(pending.ToString(), body);
                Assert.DoesNotContain(synced.ToString(), body);
                Assert.Contains("\"ShopSapCode\":\"" + StandIns.SapCode + "\"", body);
                Assert.Equal(0, connection.QueryFirst<int>("SELECT COUNT(*) FROM Batch.BatchOperation WHERE IsSynced = 0"));
            }
        }
    }
}
