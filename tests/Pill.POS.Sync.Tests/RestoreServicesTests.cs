/*
 * Checks the restore services that refill a till's tables from head office data, with each test
 * registering the till and taking a token first. Restored orders and money operations are expected
 * to arrive already flagged as synced (IsSynced or IsSync = 1), in stored row-version order.
 * Batches are expected to restore only into an empty table. The product, assortment and finance
 * restores are pinned to the error text their runs return. Tests that assert on table contents
 * delete those rows first, because the collection shares one database.
 */
using Dapper;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.RestoreDatabaseServices.Finance;
using Pill.POS.Sync.Logics.RestoreDatabaseServices.Managers;
using Pill.POS.Sync.Logics.RestoreDatabaseServices.Operations;
using Pill.POS.Sync.Logics.RestoreDatabaseServices.POS;
using Pill.POS.Sync.Logics.RestoreDatabaseServices.References;
using System;
using System.Linq;
using Xunit;

namespace Pill.POS.Sync.Tests
{
    [Collection("StandIns")]
    public class RestoreServicesTests
    {
        private readonly StandIns standIns;

        public RestoreServicesTests(StandIns standIns) => this.standIns = standIns;

        [Fact]
        public void ProductOrdersAreRestoredAsAlreadySynced()
        {
            standIns.RegisterTill();
            using (var connection = Stored.Database())
            {
                // Emptying the header table means that the only synced rows afterwards are the
                // restored ones.
                connection.Execute("DELETE FROM Doc.Header");

                var result = new ProductOrderRestoreService(TokenManager.GetToken()).Restore();

                Assert.True(result.IsSuccess, result.Message.ToString());
                // Ordering by RowVersionValue fixes the expected sequence: P0001, then P0002.
                Assert.Equal(new[] { "P0001", "P0002" }, connection.Query<string>("SELECT SapCode FROM Doc.Header WHERE IsSynced = 1 ORDER BY RowVersionValue"));
            }
        }

        [Fact]
        public void MoneyOperationsAreRestoredAsAlreadySynced()
        {
            standIns.RegisterTill();
            using (var connection = Stored.Database())
            {
                connection.Execute("DELETE FROM MoneyOperation");

                var result = new MoneyOperationRestoreService(TokenManager.GetToken()).Restore();

                Assert.True(result.IsSuccess, result.Message.ToString());
                // Amounts are compared as decimals in row-version order, 50000 first and then
                // 30000.
                Assert.Equal(new[] { 50000m, 30000m }, connection.Query<decimal>("SELECT Amount FROM MoneyOperation WHERE IsSync = 1 ORDER BY RowVersionValue"));
            }
        }

        [Fact]
        public void BatchesAreRestoredOnlyIntoAnEmptyTable()
        {
            standIns.RegisterTill();
            var token = TokenManager.GetToken();
            using (var connection = Stored.Database())
            {
                connection.Execute("DELETE FROM Batch.BatchOperation");
                // One row, with the same Guid in both key columns, is enough to make the table
                // non-empty.
                connection.Execute("INSERT INTO Batch.BatchOperation (BatchOperationGuid, ProductBatchGuid, QuantityIn) VALUES (@id, @id, 1)", new { id = Guid.NewGuid() });

                // With a row present, the restore is expected to refuse, and the count check below
                // confirms that the existing row stays in place.
                var refused = BatchRestoreManager.RestoreBatches(token).Single();

                Assert.False(refused.IsSuccess);
                Assert.Equal(1, connection.QueryFirst<int>("SELECT COUNT(*) FROM Batch.BatchOperation"));

                connection.Execute("DELETE FROM Batch.BatchOperation");

                // After clearing, the same token is reused. The expected 17 is the net quantity,
                // the sum of QuantityIn minus QuantityOut over all restored rows.
                var restored = BatchRestoreManager.RestoreBatches(token).Single();

                Assert.True(restored.IsSuccess, restored.Message.ToString());
                Assert.Equal(17m, connection.QueryFirst<decimal>("SELECT SUM(QuantityIn - QuantityOut) FROM Batch.BatchOperation"));
            }
        }

        [Fact]
        public void ProductAndAssortmentRestoresStopAtTheirMergesWhichBindMembersTheModelsLack()
        {
            standIns.RegisterTill();
            var token = TokenManager.GetToken();

            var products = new ProductRestoreService(token).Restore();
            // POSRestoreManager returns a list, and Single requires it to hold exactly one result.
            var assortment = POSRestoreManager.Restore(token).Single();

            Assert.False(products.IsSuccess);
            Assert.Contains("Must declare the scalar variable \"@Id\"", products.Message.ToString());
            Assert.False(assortment.IsSuccess);
            // The assortment message is expected to name the failing item together with A001, the
            // SapCode the till registered with, as well as the SQL error text.
            Assert.Contains("AssortmentExclusion integration exception 1 - A001", assortment.Message.ToString());
            Assert.Contains("Must declare the scalar variable \"@Id\"", assortment.Message.ToString());
        }

        [Fact]
        public void FinanceRestoresReachTheirInsertsWhichBindMembersTheModelsLack()
        {
            standIns.RegisterTill();
            var token = TokenManager.GetToken();

            // The finance results are read by position: the first carries the @AddAmount message
            // and the second the @ProductId message.
            var results = FinanceRestoreManager.Restore(token);
            var priceSales = new RestoreProductPriceSales(token).Restore();

            Assert.Contains("Must declare the scalar variable \"@AddAmount\"", results[0].Message.ToString());
            Assert.Contains("Must declare the scalar variable \"@ProductId\"", results[1].Message.ToString());
            Assert.Contains("RowVersion-u = '1'", priceSales.Message.ToString());
            // A single assertion requires all three results to be failures.
            Assert.False(results[0].IsSuccess || results[1].IsSuccess || priceSales.IsSuccess);
        }
    }
}
