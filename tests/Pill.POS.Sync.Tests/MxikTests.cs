/*
 * Tests MxikSycerViewModel, which checks product class codes against a catalogue and keeps the
 * time of its last check in a stamp file. The first test seeds packs with batches and stock
 * movements, runs Check, and then asserts on the counters and on the pack fields written back. The
 * second test writes stamp times by hand to find where the one-day window ends. Both tests delete
 * the stamp before and after, so neither leaves state behind for the other or for later runs.
 */
using Dapper;
using Newtonsoft.Json;
using System;
using System.IO;
using Xunit;

namespace Pill.POS.Sync.Tests
{
    [Collection("StandIns")]
    public class MxikTests
    {
        // MxikSycerViewModel keeps its stamp in the current directory.
        private const string Stamp = "MXIKCheckInfo.txt";

        [Fact]
        public void CheckUpdatesThePacksOfTheCodesInStockThatTheCatalogueKnows()
        {
            // There is one product for each case: two codes the catalogue knows, one it does not,
            // a null code, a code with no stock left, and a malformed code.
            Guid found2 = Guid.NewGuid(), found1 = Guid.NewGuid(), unknown = Guid.NewGuid(), noCode = Guid.NewGuid(), noStock = Guid.NewGuid(), malformed = Guid.NewGuid();
            using (var connection = Stored.Database())
            {
                connection.Execute("DELETE FROM ProductPack; DELETE FROM ProductBatch; DELETE FROM Batch.BatchOperation");
                // Each product gets a pack, a batch and one operation of 5 in; only noStock also
                // has 5 out, which leaves it at zero in stock.
                foreach (var (product, code, quantityOut) in new[] { (found2, "03004001001000000", 0), (found1, "03004002001000000", 0), (unknown, "03004999001000000", 0), (noCode, null, 0), (noStock, "09018001001000000", 5), (malformed, "n/a", 0) })
                {
                    connection.Execute(@"INSERT INTO ProductPack (ProductPackGuid, ProductGuid, ProductClassCodeOFD) VALUES (@product, @product, @code);
                        INSERT INTO ProductBatch (ProductBatchGuid, ProductBatchCode, ProductGuid) VALUES (@product, 'B1', @product);
                        INSERT INTO Batch.BatchOperation (BatchOperationGuid, ProductBatchGuid, QuantityIn, QuantityOut) VALUES (NEWID(), @product, 5, @quantityOut)",
                        new { product, code, quantityOut });
                }

                try
                {
                    File.Delete(Stamp);
                    var model = new MxikSycerViewModel();

                    model.Check();

                    // The malformed code gets a bad request with an empty body: checked, not updated.
                    Assert.Equal(4, model.CheckCounter);
                    Assert.Equal(3, model.UpdatedCount);
                    Assert.Equal(100, model.ProcessCount);
                    Assert.Equal("blister|1500002|2", Pack(connection, found2));
                    Assert.Equal("flakon|1500101|1", Pack(connection, found1));
                    // CONCAT turns NULL into an empty string, so "||" means all three pack fields
                    // were left empty.
                    Assert.Equal("||", Pack(connection, unknown));
                    Assert.Equal("||", Pack(connection, noStock));
                    // Check must have set LastCheckDate within the last minute.
                    Assert.True(model.LastCheckDate > DateTime.Now.AddMinutes(-1));
                    // The stamp that Check just wrote must allow work.
                    Assert.True(MxikSycerViewModel.CanWorkWithMXIK());
                }
                finally
                {
                    File.Delete(Stamp);
                }
            }
        }

        [Fact]
        public void MxikWorkIsAllowedForADayAfterTheLastCheck()
        {
            try
            {
                File.Delete(Stamp);
                Assert.False(MxikSycerViewModel.CanWorkWithMXIK());

                File.WriteAllText(Stamp, JsonConvert.SerializeObject(DateTime.Now.AddHours(-23)));
                // 23 hours ago is inside the one-day window, so work is allowed.
                Assert.True(MxikSycerViewModel.CanWorkWithMXIK());

                // One day ago, plus the time taken to reach the check, falls outside the window,
                // so work is refused.
                File.WriteAllText(Stamp, JsonConvert.SerializeObject(DateTime.Now.AddDays(-1)));
                Assert.False(MxikSycerViewModel.CanWorkWithMXIK());
            }
            finally
            {
                File.Delete(Stamp);
            }
        }

        /// <summary>
        /// Joins the three OFD pack columns with '|' into one string, so one assertion covers all
        /// three.
        /// </summary>
        private static string Pack(System.Data.SqlClient.SqlConnection connection, Guid product) =>
            connection.QueryFirst<string>("SELECT CONCAT(OFDNameUz, '|', OFDPackageCode, '|', OFDPackageType) FROM ProductPack WHERE ProductGuid = @product", new { product });
    }
}
