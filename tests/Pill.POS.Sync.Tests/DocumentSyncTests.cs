using Dapper;
using Newtonsoft.Json.Linq;
using Pill.POS.Sync.Logics.Jobs.Documents;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Services.Documents;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Pill.POS.Sync.Tests
{
    /// <summary>
    /// The document services of MainSyncJob (DocumentSyncJob, DocumentReferenceSyncJob) against the stand-ins: what they
    /// post from the till's tables, what they save from head office (data/inbound-delivery*.json, product-label.json).
    /// </summary>
    [Collection("StandIns")]
    public class DocumentSyncTests
    {
        /// <summary>
        /// Both values are lowercase and hyphenated, the form Guid.ToString gives. They serve as
        /// row keys and can be compared directly with GUID strings read from posted bodies.
        /// </summary>
        private const string Doc1 = "aa000000-0000-0000-0000-000000000001", Doc2 = "aa000000-0000-0000-0000-000000000002";
        private readonly StandIns standIns;

        public DocumentSyncTests(StandIns standIns) => this.standIns = standIns;

        [Fact]
        public void ShiftIsPostedWithItsPaymentsAndMarkedSent()
        {
            var token = Token();
            Sql("DELETE FROM DocumentShift; DELETE FROM DocumentShiftPayment");
            Sql("INSERT INTO DocumentShift (Id, DocumentDate, DocumentShiftGuid, ShopSapCode, DocumentNumber, CashierName) VALUES (1, GETDATE(), @Doc1, 'A001', 17, 'Olga')", new { Doc1 });
            Sql("INSERT INTO DocumentShiftPayment (DocumentShiftPaymentGuid, DocumentShiftGuid, PaymentType, Amount) VALUES (NEWID(), @Doc1, 1, 120), (NEWID(), @Doc1, 2, 80)", new { Doc1 });

            var result = new DocumentShiftService(token).Syncronize(SyncGroup.Documents);

            Assert.True(result.IsSuccess, result.Message.ToString());
            var body = LastPost("signout");
            Assert.Equal(17, (int)body["DocumentNumber"]);
            // The payments are sorted before comparing, because the order they are posted in is
            // not part of the rule.
            Assert.Equal(new[] { 80m, 120m }, body["DocumentShiftPaymentList"].Select(p => (decimal)p["Amount"]).OrderBy(a => a));
            Assert.Equal(new[] { true }, Query<bool>("SELECT IsSendedToServer FROM DocumentShift"));
        }

        [Fact]
        public void ShiftOFDIsPostedAndMarkedSent()
        {
            var token = Token();
            Sql("DELETE FROM DocumentShiftOFD");
            Sql("INSERT INTO DocumentShiftOFD (DocumentShiftOFDGuid, ShiftOFDDateTime, ShopSapCode) VALUES (@Doc1, '2025-03-04 14:07:33', 'A001')", new { Doc1 });

            var result = new DocumentShiftOFDService(token).Syncronize(SyncGroup.Documents);

            Assert.True(result.IsSuccess, result.Message.ToString());
            Assert.Equal(Doc1, (string)LastPost("signoutofd")["DocumentShiftOFDGuid"]);
            Assert.Equal(new[] { true }, Query<bool>("SELECT IsSendedToServer FROM DocumentShiftOFD"));
        }

        [Fact]
        public void CheckIsPostedWithItsLinesDiscountAndPaymentsThenDeleted()
        {
            var token = Token();
            // A posted check is deleted rather than flagged. The tables are emptied here so that
            // the count at the end can only reach zero through that delete.
            Sql("DELETE FROM DocumentCheck; DELETE FROM DocumentCheckLineItem; DELETE FROM DocumentCheckLineItemDiscount; DELETE FROM DocumentCheckPayment");
            Sql("INSERT INTO DocumentCheck (DocumentCheckGuid, ShopSapCode, DocumentNumber, TotalSales) VALUES (@Doc1, 'A001', 31, 90)", new { Doc1 });
            // Doc2 is the line's key, and the discount row below links to the line through it.
            Sql("INSERT INTO DocumentCheckLineItem (DocumentCheckLineItemGuid, DocumentCheckGuid, ProductBatchSapCode, ProductBatchCode, Quantity, TotalSales) VALUES (@Doc2, @Doc1, 'B1', 'C1', 1, 90)", new { Doc1, Doc2 });
            Sql("INSERT INTO DocumentCheckLineItemDiscount (DocumentCheckLineItemDiscountGuid, DocumentCheckLineItemGuid, DiscountType, Amount) VALUES (NEWID(), @Doc2, 'card', 10)", new { Doc2 });
            Sql("INSERT INTO DocumentCheckPayment (DocumentCheckPaymentGuid, DocumentCheckGuid, PaymentType, Amount) VALUES (NEWID(), @Doc1, 1, 90)", new { Doc1 });

            var result = new DocumentCheckService(token).Syncronize(SyncGroup.Documents);

            Assert.True(result.IsSuccess, result.Message.ToString());
            var body = LastPost("api/pos-delete-document-check");
            Assert.Equal(31, (int)body["DocumentNumber"]);
            // The discount is posted as a single object under its line, not as a list.
            Assert.Equal(10m, (decimal)body["DocumentCheckLineItemList"].Single()["Discount"]["Amount"]);
            Assert.Equal(90m, (decimal)body["DocumentCheckPaymentList"].Single()["Amount"]);
            Assert.Equal(0, Query<int>("SELECT (SELECT COUNT(*) FROM DocumentCheck) + (SELECT COUNT(*) FROM DocumentCheckLineItem) + (SELECT COUNT(*) FROM DocumentCheckLineItemDiscount)").Single());
        }

        [Fact]
        public void CheckOFDIsPostedThenDeleted()
        {
            var token = Token();
            Sql("DELETE FROM DocumentCheckOFD");
            Sql("INSERT INTO DocumentCheckOFD (DocumentCheckOFDGUID, DocumentCheckGUID, TerminalID, ReceiptSeq, DateTime, FiscalSign) VALUES (@Doc1, @Doc2, 'T1', 55, GETDATE(), 'FS55')", new { Doc1, Doc2 });

            var result = new DocumentCheckOFDService(token).Syncronize(SyncGroup.Documents);

            Assert.True(result.IsSuccess, result.Message.ToString());
            Assert.Equal("FS55", (string)LastPost("api/pos-delete-check-OFD")["FiscalSign"]);
            // After a successful post the OFD row is removed, so no ReceiptSeq remains.
            Assert.Empty(Query<int>("SELECT ReceiptSeq FROM DocumentCheckOFD"));
        }

        [Fact]
        public void InsurancePolicyNumbersAreSentExceptThoseInError()
        {
            var token = Token();
            Sql("DELETE FROM POS_InsurancePolicyNumber");
            // IP-2 has IsError 1, so only IP-1 is posted and flagged sent. IP-1's post is
            // therefore the last file in the folder.
            Sql("INSERT INTO POS_InsurancePolicyNumber (DocumentCheckInsurancePolicyGuid, InsurancePolicyNumber, LastName, IsSent, IsError) VALUES (@Doc1, 'IP-1', 'Karimov', 0, 0), (@Doc2, 'IP-2', 'Aliev', 0, 1)", new { Doc1, Doc2 });

            var result = new DocumentCheckInsurancePolicyService(token).Syncronize(SyncGroup.Documents);

            Assert.True(result.IsSuccess, result.Message.ToString());
            Assert.Equal("IP-1", (string)LastPost("api/sync/POS_InsurancePolicyNumber")["InsurancePolicyNumber"]);
            Assert.Equal(new[] { "IP-1" }, Query<string>("SELECT InsurancePolicyNumber FROM POS_InsurancePolicyNumber WHERE IsSent = 1"));
        }

        [Fact]
        public void StockTakingIsPostedWithItsLinesAndMarkedSent()
        {
            var token = Token();
            Sql("DELETE FROM DocumentStockTaking; DELETE FROM DocumentStockTakingLineItem");
            Sql("INSERT INTO DocumentStockTaking (DocumentStockTakingGuid, ShopSapCode, DocumentNumber, ItemsCount) VALUES (@Doc1, 'A001', 4, 1)", new { Doc1 });
            Sql("INSERT INTO DocumentStockTakingLineItem (DocumentStockTakingLineItemGuid, DocumentStockTakingGuid, QuantityStock, QuantityFact, ExpirationDate, Timestamp) VALUES (NEWID(), @Doc1, 5, 4, '2027-01-01', GETDATE())", new { Doc1 });
            // 200 older lines: every line of the document is sent.
            Sql("INSERT INTO DocumentStockTakingLineItem (DocumentStockTakingLineItemGuid, DocumentStockTakingGuid, QuantityStock, QuantityFact, Timestamp) VALUES (NEWID(), @Doc1, 1, 1, '2020-01-01')", Enumerable.Repeat(new { Doc1 }, 200));

            // The new line (QuantityFact 4) plus the 200 older lines gives 201 posted lines.
            var result = new DocumentStockTakingService(token).Syncronize(SyncGroup.DocumentReferences);

            Assert.True(result.IsSuccess, result.Message.ToString());
            var body = LastPost("signout/stock-taking");
            Assert.Equal(4, (int)body["DocumentNumber"]);
            Assert.Equal(201, body["DocumentStockTakingLineItemList"].Count());
            // The newest line by Timestamp comes first in the posted list.
            Assert.Equal(4m, (decimal)body["DocumentStockTakingLineItemList"].First()["QuantityFact"]);
            Assert.Equal(new[] { true }, Query<bool>("SELECT IsSendedToServer FROM DocumentStockTaking"));
        }

        [Fact]
        public void WriteOffIsPostedWithItsLinesAndMarkedSent()
        {
            var token = Token();
            Sql("DELETE FROM DocumentWriteOff; DELETE FROM DocumentWriteOffLineItem");
            Sql("INSERT INTO DocumentWriteOff (DocumentWriteOffGuid, ItemsCount, DocumentNumber, DocumentDate, ShopSapCode) VALUES (@Doc1, 1, 8, GETDATE(), 'A001')", new { Doc1 });
            Sql("INSERT INTO DocumentWriteOffLineItem (DocumentWriteOffLineItemGuid, DocumentWriteOffGuid, DetailId, Qty) VALUES (NEWID(), @Doc1, 1, 3)", new { Doc1 });

            var result = new DocumentWriteOffService(token).Syncronize(SyncGroup.DocumentReferences);

            Assert.True(result.IsSuccess, result.Message.ToString());
            var body = LastPost("api/documentwriteoff");
            Assert.Equal(8, (int)body["DocumentNumber"]);
            Assert.Equal(3m, (decimal)body["DocumentWriteOffLineItemList"].Single()["Qty"]);
            // The write-off header and its line are both flagged sent. UNION ALL returns the
            // header's flag first.
            Assert.Equal(new[] { true, true }, Query<bool>("SELECT IsSentToServer FROM DocumentWriteOff UNION ALL SELECT IsSentToServer FROM DocumentWriteOffLineItem"));
        }

        [Fact]
        public void StorageMovementIsPostedWithItsLinesAndMarkedSent()
        {
            var token = Token();
            Sql("DELETE FROM DocumentStorageMovement; DELETE FROM DocumentStorageMovementLineItem");
            Sql("INSERT INTO DocumentStorageMovement (DocumentStorageMovementGuid, DocumentNumber, DocumentDate, ShopSapCode, ItemsCount) VALUES (@Doc1, 9, GETDATE(), 'A001', 1)", new { Doc1 });
            Sql("INSERT INTO DocumentStorageMovementLineItem (DocumentStorageMovementLineItemGuid, DocumentStorageMovementGuid, OrderNumber, Quantity) VALUES (NEWID(), @Doc1, 1, 6)", new { Doc1 });

            var result = new DocumentStorageMovementService(token).Syncronize(SyncGroup.DocumentReferences);

            Assert.True(result.IsSuccess, result.Message.ToString());
            var body = LastPost("api/documentstoragemovement");
            Assert.Equal(9, (int)body["DocumentNumber"]);
            Assert.Equal(6m, (decimal)body["DocumentStorageMovementLineItemList"].Single()["Quantity"]);
            Assert.Equal(new[] { true }, Query<bool>("SELECT IsSentToServer FROM DocumentStorageMovement"));
        }

        [Fact]
        public void ReturnsToSupplierAndTheirOrdersArePostedWithTheirLinesAndNoLongerPending()
        {
            var token = Token();
            // These services read the Document_ tables, which are separate from the
            // DocumentReturnToSupplier tables filled by the restore.
            Sql("DELETE FROM Document_ReturnToSupplier; DELETE FROM Document_ReturnToSupplierLineItem; DELETE FROM Document_ReturnToSupplierOrder; DELETE FROM Document_ReturnToSupplierOrderLineItem");
            Sql("INSERT INTO Document_ReturnToSupplier (DocumentReturnToSupplierGuid, DocumentNumber, ItemsCount) VALUES (@Doc1, 21, 1)", new { Doc1 });
            Sql("INSERT INTO Document_ReturnToSupplierLineItem (DocumentReturnToSupplierLineItemGuid, DocumentReturnToSupplierGuid, Quantity) VALUES (NEWID(), @Doc1, 2)", new { Doc1 });
            Sql("INSERT INTO Document_ReturnToSupplierOrder (DocumentReturnToSupplierOrderGuid, SupplierSapCode, DocumentNumber, ItemsCount) VALUES (@Doc2, 'S100', 22, 1)", new { Doc2 });
            Sql("INSERT INTO Document_ReturnToSupplierOrderLineItem (DocumentReturnToSupplierOrderLineItemGuid, DocumentReturnToSupplierOrderGuid, Quantity) VALUES (NEWID(), @Doc2, 7)", new { Doc2 });

            var returned = new DocumentReturnToSupplierService(token).Syncronize(SyncGroup.DocumentReferences);
            var ordered = new DocumentReturnToSupplierOrderService(token).Syncronize(SyncGroup.DocumentReferences);

            Assert.True(returned.IsSuccess, returned.Message.ToString());
            Assert.True(ordered.IsSuccess, ordered.Message.ToString());
            Assert.Equal(2m, (decimal)LastPost("ReturnToSuppliers")["DocumentReturnToSupplierLineItemList"].Single()["Quantity"]);
            Assert.Equal(7m, (decimal)LastPost("ReturnToSupplierOrders")["DocumentReturnToSupplierOrderLineItemList"].Single()["Quantity"]);
            // After posting, neither the return nor the order is still pending.
            Assert.Equal(new[] { false, false }, Query<bool>("SELECT IsPending FROM Document_ReturnToSupplier UNION ALL SELECT IsPending FROM Document_ReturnToSupplierOrder"));
        }

        [Fact]
        public void InboundDeliveriesAreSavedWithRetailPricesAndPostedOnceSignedAtTheTill()
        {
            var token = Token();
            // A stored version of 2 makes head office return only later versions, here ID-3 and
            // ID-4.
            SetUpDeliveries(lastVersion: 2);

            var result = new DocumentInboundDeliveryService(token).Syncronize(SyncGroup.Documents);

            Assert.True(result.IsSuccess, result.Message.ToString());
            // The LIKE filter leaves out the placeholder row that SetUpDeliveries inserts with
            // SyncSuccess 1.
            Assert.Equal(new[] { "ID-3", "ID-4" }, Query<string>("SELECT DocumentNumber FROM DocumentInboundDelivery WHERE SyncSuccess = 1 AND DocumentNumber LIKE 'ID-%' ORDER BY DocumentNumber"));
            // The product with a margin keeps its price; the other gets the partner's default charge of 25%.
            Assert.Equal(new[] { 100m, 50m }, Query<decimal>("SELECT PriceSalesRetail FROM DocumentInboundDeliveryLineItem WHERE DocumentInboundDeliveryGuid = 'd0000000-0000-0000-0000-000000000003' ORDER BY OrderNumber"));

            // Only ID-3 is signed, so the next run posts ID-3 alone and ID-4 stays unposted.
            Sql("UPDATE DocumentInboundDelivery SET IsSigned = 1 WHERE DocumentNumber = 'ID-3'");
            result = new DocumentInboundDeliveryService(token).Syncronize(SyncGroup.Documents);

            Assert.True(result.IsSuccess, result.Message.ToString());
            var body = LastPost("DocumentInboundDelivery");
            Assert.Equal("ID-3", (string)body["DocumentNumber"]);
            Assert.Equal(2, body["DocumentInboundDeliveryLineItemList"].Count());
            Assert.Equal(new[] { "ID-3" }, Query<string>("SELECT DocumentNumber FROM DocumentInboundDelivery WHERE DocumentPosted = 1 AND DocumentNumber LIKE 'ID-%'"));
        }

        [Fact]
        public void ADeliveryWhoseItemCountOrTotalDoesNotMatchItsLinesFailsTheRunAndIsNotMarkedSaved()
        {
            var token = Token();
            // Version 0 makes head office return everything from ID-1 onwards.
            SetUpDeliveries(lastVersion: 0);

            // Two runs in a row: the first reports the item-count error and the second the total
            // error. Neither ID-1 nor ID-2 ends up with SyncSuccess set.
            var countResult = new DocumentInboundDeliveryService(token).Syncronize(SyncGroup.Documents);
            var totalResult = new DocumentInboundDeliveryService(token).Syncronize(SyncGroup.Documents);

            Assert.False(countResult.IsSuccess);
            Assert.Contains(ErrorResource.ItemCountNotMatchErrorMessage, countResult.Message.ToString());
            Assert.False(totalResult.IsSuccess);
            Assert.Contains(ErrorResource.TotalSalesNotMatchErrorMessage, totalResult.Message.ToString());
            Assert.Equal(new[] { "ID-1", "ID-2" }, Query<string>("SELECT DocumentNumber FROM DocumentInboundDelivery WHERE SyncSuccess = 0 ORDER BY DocumentNumber"));
        }

        [Fact]
        public void ADeliverySignedAtTheTillIsNotOverwrittenButItsVersionMovesOn()
        {
            var token = Token();
            SetUpDeliveries(lastVersion: 2);
            // This row has the same GUID as head office's ID-3 but its own number and total, is
            // signed, and is at version 0.
            Sql("INSERT INTO DocumentInboundDelivery (DocumentInboundDeliveryGuid, DocumentNumber, TotalSales, IsSigned, RowVersionValue) VALUES ('d0000000-0000-0000-0000-000000000003', 'ID-3 signed', 12, 1, 0)");

            var result = new DocumentInboundDeliveryService(token).Syncronize(SyncGroup.Documents);

            // The valid ID-4 after it is saved, and the run stays failed.
            Assert.False(result.IsSuccess);
            Assert.Contains(ErrorResource.TryToUpdateSignedDocument, result.Message.ToString());
            var row = Query<(string, decimal, long)>("SELECT DocumentNumber, TotalSales, RowVersionValue FROM DocumentInboundDelivery WHERE DocumentInboundDeliveryGuid = 'd0000000-0000-0000-0000-000000000003'").Single();
            // The number and total stay as signed at the till. RowVersionValue still advances to
            // 3, head office's version for this document.
            Assert.Equal(("ID-3 signed", 12m, 3L), row);
            Assert.Equal(new[] { "ID-4" }, Query<string>("SELECT DocumentNumber FROM DocumentInboundDelivery WHERE SyncSuccess = 1 AND DocumentNumber LIKE 'ID-%'"));
        }

        [Fact]
        public void InboundDeliveryOrdersAreSavedAReturnAwaitsApprovalAndASignedOrderIsPosted()
        {
            var token = Token();
            // A placeholder at version 3 leaves only IO-4 to fetch.
            SetUpDeliveryOrders(lastVersion: 3);

            var result = new DocumentInboundDeliveryOrderService(token).Syncronize(SyncGroup.DocumentReferences);

            Assert.True(result.IsSuccess, result.Message.ToString());
            Assert.Equal(("IO-4", "Done", "TablerPosApiIrsaliye"), Query<(string, string, string)>("SELECT DocumentNumber, ApprovalState, PartnerSyncCode FROM DocumentInboundDeliveryOrder WHERE SyncSuccess = 1 AND RowVersionValue = 4").Single());
            // The two lines are compared in OrderNumber order: quantities 2, then 1.
            Assert.Equal(new[] { 2m, 1m }, Query<decimal>("SELECT Quantity FROM DocumentInboundDeliveryOrderLineItem ORDER BY OrderNumber"));

            // This signs every order, but only IO-4 exists apart from nothing else, so IO-4 is the
            // one posted.
            Sql("UPDATE DocumentInboundDeliveryOrder SET IsSigned = 1");
            result = new DocumentInboundDeliveryOrderService(token).Syncronize(SyncGroup.DocumentReferences);

            Assert.True(result.IsSuccess, result.Message.ToString());
            var body = LastPost("DocumentInboundDeliveryOrder/Post");
            Assert.Equal("IO-4", (string)body["DocumentNumber"]);
            Assert.Equal(2, body["DocumentInboundDeliveryOrderLineItemList"].Count());
            Assert.Equal(new[] { true }, Query<bool>("SELECT IsPosted FROM DocumentInboundDeliveryOrder WHERE DocumentNumber = 'IO-4'"));
        }

        [Fact]
        public void AnOrderSignedAtHeadOfficeOrWithAWrongCountOrTotalFailsTheRunAndIsNotMarkedSaved()
        {
            var token = Token();
            // Version 0 inserts no placeholder, so the fetch starts from IO-1, which is signed at
            // head office and fails the run.
            SetUpDeliveryOrders(lastVersion: 0);

            var signed = new DocumentInboundDeliveryOrderService(token).Syncronize(SyncGroup.DocumentReferences);
            // A placeholder at version 1 skips IO-1. The next two runs then hit IO-2's count error
            // and IO-3's total error.
            SetUpDeliveryOrders(lastVersion: 1);
            var count = new DocumentInboundDeliveryOrderService(token).Syncronize(SyncGroup.DocumentReferences);
            var total = new DocumentInboundDeliveryOrderService(token).Syncronize(SyncGroup.DocumentReferences);

            Assert.False(signed.IsSuccess);
            Assert.Contains("IO-1", signed.Message.ToString());
            Assert.False(count.IsSuccess);
            // Order errors come from Localization, not from ErrorResource as the delivery errors
            // do.
            Assert.Contains(Logics.Resources.Localization.ItemCountError, count.Message.ToString());
            Assert.False(total.IsSuccess);
            Assert.Contains(Logics.Resources.Localization.TotalSalesError, total.Message.ToString());
            Assert.Equal(new[] { "IO-2", "IO-3" }, Query<string>("SELECT DocumentNumber FROM DocumentInboundDeliveryOrder WHERE SyncSuccess = 0 ORDER BY DocumentNumber"));
        }

        [Fact]
        public void ProductLabelsAreFetchedThenPostedBackAndDeleted()
        {
            var token = Token();
            // The table is emptied so the final check shows that the fetched labels were deleted
            // after being posted back.
            Sql("DELETE FROM DocumentInboundDeliveryLineItemProductLabel");

            var result = new DocumentInboundDeliveryLineItemProductLabelService(token).Syncronize(SyncGroup.ProductLabel);

            Assert.True(result.IsSuccess, result.Message.ToString());
            // This post is a JSON array of labels, unlike the single-object posts in the other
            // tests.
            var body = (JArray)LastPost("api/employee/pos-products-label-check");
            Assert.Equal(new[] { "0104780000000121ABC", "0104780000000221ABC" }, body.Select(l => (string)l["SerialNumber"]));
            Assert.Empty(Query<string>("SELECT SerialNumber FROM DocumentInboundDeliveryLineItemProductLabel"));
        }

        [Fact]
        public void AFailedPostKeepsEachDocumentUnsent()
        {
            // No till is registered and the token is "expired". Each table holds one unsent row,
            // so each service's post is refused.
            Sql("DELETE FROM DocumentShift; DELETE FROM DocumentWriteOff; DELETE FROM Document_ReturnToSupplier; DELETE FROM DocumentCheckOFD");
            Sql("INSERT INTO DocumentShift (Id, DocumentDate, DocumentShiftGuid, DocumentNumber) VALUES (1, GETDATE(), @Doc1, 1)", new { Doc1 });
            Sql("INSERT INTO DocumentWriteOff (DocumentWriteOffGuid, ItemsCount, DocumentDate) VALUES (@Doc1, 0, GETDATE())", new { Doc1 });
            Sql("INSERT INTO Document_ReturnToSupplier (DocumentReturnToSupplierGuid, DocumentNumber) VALUES (@Doc1, 1)", new { Doc1 });
            Sql("INSERT INTO DocumentCheckOFD (DocumentCheckOFDGUID, ReceiptSeq) VALUES (@Doc1, 1)", new { Doc1 });

            var results = new[]
            {
                new DocumentShiftService("expired").Syncronize(SyncGroup.Documents),
                new DocumentWriteOffService("expired").Syncronize(SyncGroup.DocumentReferences),
                new DocumentReturnToSupplierService("expired").Syncronize(SyncGroup.DocumentReferences),
                new DocumentCheckOFDService("expired").Syncronize(SyncGroup.Documents),
            };

            Assert.All(results, r => Assert.False(r.IsSuccess));
            Assert.All(results, r => Assert.Contains("Unauthorized", r.Message.ToString()));
            // The four counts follow the UNION ALL order. The OFD row is counted with no filter,
            // because a failed post leaves it in place rather than flagging it.
            Assert.Equal(new[] { 1, 1, 1, 1 }, Query<int>("SELECT COUNT(*) FROM DocumentShift WHERE IsSendedToServer = 0 UNION ALL SELECT COUNT(*) FROM DocumentWriteOff WHERE IsSentToServer = 0 "
                + "UNION ALL SELECT COUNT(*) FROM Document_ReturnToSupplier WHERE IsPending = 1 UNION ALL SELECT COUNT(*) FROM DocumentCheckOFD"));
        }

        [Fact]
        public void DocumentSyncJobStopsAfterTheShiftsWhenTheyFail()
        {
            Sql("DELETE FROM DocumentShift");
            Sql("INSERT INTO DocumentShift (Id, DocumentDate, DocumentShiftGuid, DocumentNumber) VALUES (1, GETDATE(), @Doc1, 1)", new { Doc1 });

            var results = DocumentSyncJob.Execute("expired");

            // The job returns these four results and no more. The failed shift post (index 2) is
            // followed only by the shift OFD post.
            Assert.Equal(new[] { "DocumentInboundDelivery", null, "DocumentShiftPost", "DocumentShiftOFDPost" }, results.Select(r => r.ServiceType));
            Assert.False(results[2].IsSuccess);
        }

        [Fact]
        public void DocumentReferenceSyncJobRunsEveryServiceWhenAnEarlierOneFails()
        {
            var token = Token();
            // Version 0 makes the first service fail on IO-1, which is signed at head office.
            SetUpDeliveryOrders(lastVersion: 0);
            Sql("DELETE FROM DocumentWriteOff");
            Sql("INSERT INTO DocumentWriteOff (DocumentWriteOffGuid, ItemsCount, DocumentNumber, DocumentDate) VALUES (@Doc1, 0, 5, GETDATE())", new { Doc1 });

            var results = DocumentReferenceSyncJob.Execute(token);

            // All six services still run. The last result succeeds and the write-off row is marked
            // sent even though the first service failed.
            Assert.Equal(6, results.Count);
            Assert.False(results[0].IsSuccess);
            Assert.True(results[5].IsSuccess, results[5].Message.ToString());
            Assert.Equal(new[] { true }, Query<bool>("SELECT IsSentToServer FROM DocumentWriteOff"));
        }

        /// <summary>
        /// Clears the delivery tables, makes A001 the current partner with a default charge of 25% and gives product
        /// a1..01 a margin; a placeholder row makes the till ask head office for versions after lastVersion.
        /// </summary>
        private void SetUpDeliveries(int lastVersion)
        {
            SetUpPartner();
            Sql("DELETE FROM DocumentInboundDelivery; DELETE FROM DocumentInboundDeliveryLineItem; DELETE FROM erp.ProductPriceSales");
            Sql("INSERT INTO erp.ProductPriceSales (ProductGuid, ProfitMargin) VALUES ('a1000000-0000-0000-0000-000000000001', 15)");
            // The placeholder has every flag set. The delivery queries leave it out through the
            // 'ID-%' filter.
            Sql("INSERT INTO DocumentInboundDelivery (DocumentInboundDeliveryGuid, DocumentNumber, IsSigned, DocumentPosted, SyncSuccess, RowVersionValue) VALUES (NEWID(), 'placeholder', 1, 1, 1, @lastVersion)", new { lastVersion });
        }

        private void SetUpDeliveryOrders(int lastVersion)
        {
            SetUpPartner();
            Sql("DELETE FROM DocumentInboundDeliveryOrder; DELETE FROM DocumentInboundDeliveryOrderLineItem");
            // With version 0 no row is inserted, so the order table stays empty and head office is
            // asked for every version.
            if (lastVersion > 0)
                Sql("INSERT INTO DocumentInboundDeliveryOrder (DocumentInboundDeliveryOrderGuid, DocumentNumber, IsPosted, SyncSuccess, RowVersionValue) VALUES (NEWID(), 'placeholder', 1, 1, @lastVersion)", new { lastVersion });
        }

        private static void SetUpPartner()
        {
            // Removing any current partner, and not just A001, leaves exactly one partner with
            // IsCurrent 1 after the insert.
            Sql("DELETE FROM Organization.BusinessPartner WHERE IsCurrent = 1 OR SapCode = 'A001'");
            Sql("INSERT INTO Organization.BusinessPartner (BusinessPartnerGuid, SapCode, IsCurrent, DefaultCharge, RowVersionValue) VALUES (NEWID(), 'A001', 1, 25, 0)");
        }

        private string Token()
        {
            standIns.RegisterTill();
            return TokenManager.GetToken();
        }

        private JToken LastPost(string path)
        {
            // Each run of characters other than letters, digits, '_', '.' and '-' becomes one '_'.
            // For example, "api/documents/batch" becomes "api_documents_batch".
            var folder = Path.Combine(standIns.Store, "headoffice", Regex.Replace(path, @"[^\w.-]+", "_"));
            // The file that sorts last by name is taken as the newest post, which holds only if
            // the names sort in posting order.
            return JToken.Parse(File.ReadAllText(Directory.GetFiles(folder).OrderBy(f => f).Last()));
        }

        /// <summary>
        /// When param is a sequence, Dapper runs the command once for each element. This is how a
        /// single call inserts the 200 stock-taking lines.
        /// </summary>
        private static void Sql(string sql, object param = null)
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
                connection.Execute(sql, param);
        }

        private static T[] Query<T>(string sql)
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
                return connection.Query<T>(sql).ToArray();
        }
    }
}
