using Dapper;
using Pill.POS.Sync.Logics.Jobs.Finances;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Services.Finance;
using Xunit;

namespace Pill.POS.Sync.Tests
{
    [Collection("StandIns")]
    public class FinanceSyncTests
    {
        private readonly StandIns standIns;

        public FinanceSyncTests(StandIns standIns) => this.standIns = standIns;

        [Fact]
        public void FinanceJobRunsPricingScoresAndReferentPricesEachOnItsOwn()
        {
            standIns.RegisterTill();
            using (var connection = Stored.Database())
            {
                connection.Execute("DELETE FROM Product_Score");
                connection.Execute("INSERT INTO Product_Score (ProductID, AnnualSales, StoreCount, IsSent) VALUES (7, 1500, 3, 0)");
                var posted = Stored.Bodies(standIns, "api/Sync/Product_Score").Length;

                var token = TokenManager.GetToken();
                var results = FinanceSyncJob.Execute(token);

                // Pricing and sales prices: their SQL and paths are hidden strings.
                Assert.False(results[0].IsSuccess);
                Assert.False(new ProductPriceSalesService(token).Syncronize(SyncGroup.Finance).IsSuccess);
                // Scores: the pending row is posted; marking it fails, as the UPDATE binds members ProductScore lacks.
                Assert.Equal(posted + 1, Stored.Bodies(standIns, "api/Sync/Product_Score").Length);
                Assert.False(results[1].IsSuccess);
                Assert.Contains("Must declare the scalar variable \"@AnnualSales\"", results[1].Message.ToString());
                // Referent prices: the head office row reaches the insert, which binds members ReferentPrice lacks.
                Assert.False(results[2].IsSuccess);
                Assert.Contains("Must declare the scalar variable \"@store_id\"", results[2].Message.ToString());
            }
        }
    }
}
