using Dapper;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.RestoreDatabaseServices;
using Pill.POS.Sync.Logics.RestoreDatabaseServices.Documents;
using Pill.POS.Sync.Logics.RestoreDatabaseServices.Managers;
using System;
using System.Data.SqlClient;
using System.Linq;
using Xunit;

namespace Pill.POS.Sync.Tests
{
    /// <summary>
    /// The document restore services of RestoreSyncJob against the stand-ins. Head office holds one inbound delivery to
    /// restore (data/document-inbound-delivery.json); the other restore data files are empty.
    /// </summary>
    [Collection("StandIns")]
    public class DocumentRestoreTests
    {
        private readonly StandIns standIns;

        public DocumentRestoreTests(StandIns standIns) => this.standIns = standIns;

        [Fact]
        public void AnInboundDeliveryIsRestoredAndMarkedSaved()
        {
            var token = Token();
            Sql("DELETE FROM DocumentInboundDelivery; DELETE FROM DocumentInboundDeliveryLineItem");

            var result = new RestoreDocumentInboundDelivery(token).Restore();

            Assert.True(result.IsSuccess, result.Message.ToString());
            // The tuple holds the document number and row version that head office sent, and
            // SyncSuccess set to true once the row is saved.
            Assert.Equal(("ID-99", 7L, true), Query<(string, long, bool)>("SELECT DocumentNumber, RowVersionValue, SyncSuccess FROM DocumentInboundDelivery").Single());
        }

        /// <summary>
        /// Each service is built through a constructor that takes only the token string. The cast
        /// requires IRestoreService, so a listed type without both makes the test throw.
        /// </summary>
        [Theory]
        [InlineData(typeof(RestoreDocumentShift), "DocumentShift")]
        [InlineData(typeof(RestoreDocumentShiftOFD), "DocumentShiftOFD")]
        [InlineData(typeof(RestoreDocumentCheckInsurancePolicy), "CheckInsurancePolicy")]
        [InlineData(typeof(RestoreDocumentCheckOFD), "CheckOFD")]
        [InlineData(typeof(RestoreDocumentInboundDeliveryOrder), "DocumentInboundDeliveryOrder")]
        [InlineData(typeof(RestoreDocumentReturnToSupplier), "DocumentReturnToSupplier")]
        [InlineData(typeof(RestoreDocumentStockTaking), "DocumentStockTaking")]
        [InlineData(typeof(RestoreDocumentStorageMovement), "DocumentStorageMovement")]
        [InlineData(typeof(RestoreDocumentWriteOff), "DocumentWriteOff")]
        public void ARestoreReadsItsLocalMarkAsksHeadOfficeAndEndsOnAnEmptyPage(Type service, string table)
        {
            var token = Token();
            // Emptying the service's own table means its starting point is read from a table with
            // no rows.
            Sql($"DELETE FROM {table}");

            var result = ((IRestoreService)Activator.CreateInstance(service, token)).Restore();

            Assert.True(result.IsSuccess, result.Message.ToString());
            // The message has exactly one non-empty line: the first page is empty, so the restore
            // stops after logging once.
            Assert.Single(result.Message.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries));
        }

        [Fact]
        public void ReturnAndStockTakingRestoresPageFromTheHighestGcRecordOfTheirOwnTable()
        {
            var token = Token();
            // The order table is emptied so the GcRecord check sees only the restored row. The
            // return and stock-taking tables are emptied and then seeded with GcRecord 3 and 4.
            Sql("DELETE FROM DocumentReturnToSupplierOrder; DELETE FROM DocumentReturnToSupplier; DELETE FROM DocumentStockTaking");
            Sql("INSERT INTO DocumentReturnToSupplier (DocumentReturnToSupplierGuid, GcRecord) VALUES (NEWID(), 3)");
            Sql("INSERT INTO DocumentStockTaking (DocumentStockTakingGuid, GcRecord) VALUES (NEWID(), 4)");

            // The order is restored first and writes GcRecord 5 into the order table. The return
            // restore must still report 3, the highest GcRecord in its own table.
            var order = new RestoreDocumentReturnToSupplierOrder(token).Restore();
            var returned = new RestoreDocumentReturnToSupplier(token).Restore();
            var stockTaking = new RestoreDocumentStockTaking(token).Restore();

            // Head office's order (GcRecord 5, no lines) is restored once; the next page starts after it.
            Assert.True(order.IsSuccess, order.Message.ToString());
            Assert.Equal(new int?[] { 5 }, Query<int?>("SELECT GcRecord FROM DocumentReturnToSupplierOrder"));
            // The trailing comma keeps values such as 30 or 35 from matching 3.
            Assert.Contains("DocumentReturnToSupplierGetMaxValue: 3,", returned.Message.ToString());
            Assert.Contains("DocumentStockTakingGetMaxValues: 4,", stockTaking.Message.ToString());
        }

        [Fact]
        public void TheCheckRestoreFailsThroughItsOwnErrorPathForWantOfItsHiddenSql()
        {
            var result = new RestoreDocumentCheck(Token()).Restore();

            Assert.False(result.IsSuccess);
            Assert.Contains("CommandText", result.Message.ToString());
        }

        [Fact]
        public void TheDocumentRestoreStopsAtItsCleanDatabaseCheckForWantOfItsHiddenSql()
        {
            Assert.Throws<InvalidOperationException>(() => DocumentRestoreManager.RestoreDocuments(Token()));
        }

        /// <summary>
        /// Each call registers the till again and then asks for a fresh token.
        /// </summary>
        private string Token()
        {
            standIns.RegisterTill();
            return TokenManager.GetToken();
        }

        private static void Sql(string sql)
        {
            // Every helper call opens its own connection with no transaction. Each statement is
            // therefore committed before the service under test reads the table.
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
                connection.Execute(sql);
        }

        private static T[] Query<T>(string sql)
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
                return connection.Query<T>(sql).ToArray();
        }
    }
}
