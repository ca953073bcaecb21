/*
 * Runs the product sync jobs against the till database and the head office process that the shared
 * StandIns fixture starts. Each test first registers the till, so that TokenManager can hand out a
 * token. The first test seeds one local product, runs the product job, and checks both what was
 * posted and what was pulled back. The other tests run the references job and a single barcode
 * service, and pin the messages those runs return. All tests of the "StandIns" collection share
 * one database, so each test clears or resets the rows it asserts on.
 */
using Dapper;
using Pill.POS.Sync.Logics.Jobs.References;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Services.References;
using System;
using System.Linq;
using Xunit;

namespace Pill.POS.Sync.Tests
{
    [Collection("StandIns")]
    public class ProductSyncTests
    {
        private readonly StandIns standIns;

        public ProductSyncTests(StandIns standIns) => this.standIns = standIns;

        [Fact]
        public void ProductSyncPostsTheTillsChangedProductsThenPullsTheHeadOfficeProducts()
        {
            standIns.RegisterTill();
            // A fresh Guid lets the posted body be searched for exactly this row.
            var local = Guid.NewGuid();
            using (var connection = Stored.Database())
            {
                // Clearing the table first keeps the later RowVersion and name checks independent
                // of rows that earlier tests left behind.
                connection.Execute("DELETE FROM erp.Product");
                connection.Execute("INSERT INTO erp.Product (ProductGuid, SapCode, Name) VALUES (@local, 'L0001', 'Local product')", new { local });

                // Single requires the job to return exactly one result and throws if there are
                // none or several.
                var result = ProductSyncJob.Execute(TokenManager.GetToken()).Single();

                Assert.True(result.IsSuccess, result.Message.ToString());
                // Bodies returns the saved POST bodies in file-name order, so Last is the newest
                // post, and it must contain the local product's Guid.
                Assert.Contains(local.ToString(), Stored.Bodies(standIns, "erp/Product/Sync").Last());
                // Three rows are expected after the pull, with RowVersions 0, 1 and 2. The
                // nullable type lets a NULL RowVersion be read instead of throwing, and such a
                // NULL would then fail the comparison.
                Assert.Equal(new long?[] { 0, 1, 2 }, connection.Query<long?>("SELECT RowVersion FROM erp.Product ORDER BY RowVersion"));
                Assert.Equal("Paracetamol 500 mg", connection.QueryFirst<string>("SELECT Name FROM erp.Product WHERE SapCode = 'P0001'"));
            }
        }

        [Fact]
        public void ProductReferencesRunEveryServiceWhateverTheOthersGive()
        {
            standIns.RegisterTill();
            using (var connection = Stored.Database())
            {
                // Setting the stored version to 0 gives a known value, so the later query can show
                // that the run left it unchanged.
                connection.Execute("UPDATE ParameterSyncTableVersion SET RowVersionValue = 0 WHERE TableName = 'ProductUnitInfo'");

                var results = ProductReferencesSyncJob.Execute(TokenManager.GetToken());

                // Unit info: the first row's upsert fails (the model lacks the columns it binds); the run is
                // failed with its cause, and the stored version stays where it was.
                Assert.False(results[0].IsSuccess);
                Assert.Contains("Must declare the scalar variable", results[0].Message.ToString());
                Assert.Equal(0, connection.QueryFirst<long>("SELECT RowVersionValue FROM ParameterSyncTableVersion WHERE TableName = 'ProductUnitInfo'"));
                // Unit barcodes: the procedure name and path are hidden strings.
                Assert.False(results[1].IsSuccess);
                // Analogs: the merge binds members the ProductAnalog model does not have.
                Assert.False(results[2].IsSuccess);
                Assert.Contains("Must declare the scalar variable \"@ProductId\"", results[2].Message.ToString());
            }
        }

        [Fact]
        public void AdditionalBarcodesReachTheirMergeWhichBindsMembersTheModelLacks()
        {
            standIns.RegisterTill();

            // Runs the barcode service on its own, outside any job, under the ProductReferences
            // group.
            var result = new SyncProductUnitAdditionalBarcodeService(TokenManager.GetToken()).Syncronize(SyncGroup.ProductReferences);

            Assert.False(result.IsSuccess);
            Assert.Contains("Must declare the scalar variable \"@Barcode\"", result.Message.ToString());
        }
    }
}
