/*
 * Pulls inbound delivery order documents page by page from the BuyerCompany API and copies them
 * into the local SQL Server database. Each page is requested with the local maximum value returned
 * by a stored procedure. A non-empty page is inserted and the loop asks again, stopping at the
 * first empty page. Each document's header and lines are written in their own TransactionScope,
 * then checked against the document's item count and sales total before the transaction completes.
 * Any thrown error ends the run in Restore, which marks the shared sync result failed and returns
 * it.
 */
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model.Documents;
using Pill.POS.Sync.Logics.RestoreDatabaseServices.Abstracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Transactions;

namespace Pill.POS.Sync.Logics.RestoreDatabaseServices.Documents
{
    public class RestoreDocumentInboundDeliveryOrder : BaseRestoreService<DocumentInboundDeliveryOrder>, IRestoreService
    {
        public RestoreDocumentInboundDeliveryOrder(string token) : base(token)
        {

        }

        /// <summary>
        /// Entry point. It sets the service type on the shared result before syncing, so a failed
        /// result is labelled too. Any exception from paging, inserting or checking becomes a
        /// failed result instead of escaping.
        /// </summary>
        public SyncResult Restore()
        {
            try
            {
                _syncResult.ServiceType = "DocumentInboundDeliveryOrder";
                return GetAndInsertObjects();
            }
            catch (Exception ex)
            {
                _syncResult.IsSuccess = false;
                _syncResult.Message?.AppendLine("Veri eşitlemede hata oluştu: " + ExceptionHelper.GetErrorMessage(ex));
                SyncLogManager.Error("Veri eşitlemede hata oluştu: " + ExceptionHelper.GetErrorMessage(ex));
                return _syncResult;
            }
        }
        public override SyncResult GetAndInsertObjects()
        {
            // The maximum is read again on each pass rather than kept in memory, so the next
            // request is built from what the previous pass wrote locally. An empty list from the
            // API is the only normal exit.
            bool isNextPage;
            do
            {
                var maxValue = GetMaxValue();
                var response = GetObjectsFromApi($"BuyerCompany/Documents/GetInboundDeliveryOrderDocuments/{maxValue}");
                // A non-success status records the response body in the result and then throws.
                // Restore catches it, so documents whose transactions already completed stay
                // written.
                if (!response.IsSuccessStatusCode)
                {
                    _syncResult.IsSuccess = false;
                    _syncResult.Message?.AppendLine($"InboundDeliveryOrder Api araması internal server hatası döndürdü. {response.StatusCode} \r\n " + response.Content.ReadAsStringAsync().Result);
                    throw new Exception($"Request Başarısız Oldu. Hata Kodu {response.StatusCode} \r\n " + response.Content.ReadAsStringAsync().Result);
                }
                var result = JsonConvert.DeserializeObject<List<DocumentInboundDeliveryOrder>>(response.Content.ReadAsStringAsync().Result);
                isNextPage = result.Count > 0;
                SyncLogManager.Info(maxValue + ". Id'den sonraki Malzeme Alım Belge Kaydı Çekiliyor. Kayıt Sayısı: " + result.Count);
                _syncResult.Message?.AppendLine(maxValue + ". Id'den sonraki Malzeme Alım Belge Kaydı Çekiliyor. Kayıt Sayısı: " + result.Count);
                if (result.Count > 0)
                { 
                    InsertObjects(result);
                }
            } while (isNextPage);
            return _syncResult;
        }

        /// <summary>
        /// QueryFirstOrDefault&lt;long&gt; yields 0 when the procedure returns no row, so the first
        /// request is then sent with 0.
        /// </summary>
        public override long GetMaxValue()
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
                return connection.QueryFirstOrDefault<long>("GetMaxValueInboundDeliveryOrder", null, null, null, CommandType.StoredProcedure);
        }

        /// <summary>
        /// Each document is handled in turn: header, lines, then checks, in one transaction. A failed
        /// check throws, rolls back the failing header and lines, and stops the remaining documents
        /// and pages.
        /// </summary>
        public override void InsertObjects(List<DocumentInboundDeliveryOrder> documents)
        {
            foreach (var document in documents)
            {
                // Connections opened inside this scope enlist in its ambient transaction. Leaving
                // the block through an exception disposes the scope without Complete, which rolls
                // this document's header and lines back.
                using var transaction = new TransactionScope();
                InternalInsertDocumentHeader(document);
                InternalInsertDocumentLineItems(document.DocumentInboundDeliveryOrderLineItemList);
                UpdateDocumentIfSuccess(document);
                transaction.Complete();
                SyncLogManager.Info("Malzeme Alım Belge Kullanıcıları Localde Oluşturuldu. Adet: " + documents.Count);
                _syncResult.Message?.AppendLine("Malzeme Alım Belge Kullanıcıları Localde Oluşturuldu. Adet: " + documents.Count);
            }
        }

        private void InternalInsertDocumentHeader(DocumentInboundDeliveryOrder document)
        {
            SyncLogManager.Info("Malzeme Alım Belge Kaydı Localde Oluşturuluyor");
            _syncResult.Message?.AppendLine("Malzeme Alım Belge Kaydı Localde Oluşturuluyor");
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                connection.Execute(@"INSERT INTO dbo.DocumentInboundDeliveryOrder (Id, DocumentNumber, StoreId, RevisionNumber, ErpInvoiceNumber, FiscalSymbol, FiscalNumber, DocumentDate, CreatedByUserId, ModifiedByUserId, CreatedCompanyId, ModifiedCompanyId, CreatedOn, ModifiedOn, StateCodeId, StatusCodeId, SellerCompanyId, BuyerCompanyId, ErpNumber, PriceListCode, StoreCreatedOn, IsDirty, ErpMasterDocumentNumber, WaybillNumber, TotalSales) VALUES(@Id, @DocumentNumber, @StoreId, @RevisionNumber, @ErpInvoiceNumber, @FiscalSymbol, @FiscalNumber, @DocumentDate, @CreatedByUserId, @ModifiedByUserId, @CreatedCompanyId, @ModifiedCompanyId, @CreatedOn, @ModifiedOn, @StateCodeId, @StatusCodeId, @SellerCompanyId, @BuyerCompanyId, @ErpNumber, @PriceListCode, @StoreCreatedOn, @IsDirty, @ErpMasterDocumentNumber, @WaybillNumber, @TotalSales)", document);
            }
        }

        /// <summary>
        /// The list must not be null, because its Count is read for the log before anything is
        /// inserted.
        /// </summary>
        private void InternalInsertDocumentLineItems(List<DocumentInboundDeliveryOrderLineItem> documentInboundDeliveryOrderLineItemList)
        {
            SyncLogManager.Info(documentInboundDeliveryOrderLineItemList.Count + " adet Malzeme Alım Belge Detay Kayıtları Oluşturulacak");
            _syncResult.Message?.AppendLine(documentInboundDeliveryOrderLineItemList.Count + " adet Malzeme Alım Belge Detay Kayıtları Oluşturulacak");
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // Passing a list makes Dapper run this INSERT once per line item. Each @name is
                // filled from the line item property of the same name.
                connection.Execute("INSERT INTO DocumentInboundDeliveryOrderLineItem (Id, DocumentNumber, DocumentId, DocumentProductId, PriceListCode, InvoicedQuantity, UnitCode, PriceSalesTax, Tax, StateCodeId, StatusCodeId, LineNumber, WarehouseCode, LineDescription, SalesValueAmount, PriceCost, Quantity, InventoryAreaId, CreatedOn, CreatedByUserId, CreatedCompanyId, ModifiedOn, ModifiedByUserId, ModifiedCompanyId, PriceSalesIncludeVAT) VALUES (@Id, @DocumentNumber, @DocumentId, @DocumentProductId, @PriceListCode, @InvoicedQuantity, @UnitCode, @PriceSalesTax, @Tax, @StateCodeId, @StatusCodeId, @LineNumber, @WarehouseCode, @LineDescription, @SalesValueAmount, @PriceCost, @Quantity, @InventoryAreaId, @CreatedOn, @CreatedByUserId, @CreatedCompanyId, @ModifiedOn, @ModifiedByUserId, @ModifiedCompanyId, @PriceSalesIncludeVAT)", documentInboundDeliveryOrderLineItemList);
            }
        }

        /// <summary>
        /// Compares the document with its own lines using the values received from the API, not
        /// what was stored. Lines with a GcRecord value are left out of both checks.
        /// </summary>
        private void UpdateDocumentIfSuccess(DocumentInboundDeliveryOrder document)
        {
            // Example: ItemsCount 3 with four lines, one of them having GcRecord set, gives 3 == 3
            // and passes. A mismatch throws before the status update.
            if (document.ItemsCount != document.DocumentInboundDeliveryOrderLineItemList?.Count(w => !w.GcRecord.HasValue))
            {
                _syncResult.IsSuccess = false;
                _syncResult.Message?.AppendLine("Belge Adedi Buyercompany Tarafındaki Adetle Eşleşmedi.");
                SyncLogManager.Error("Belge Adedi Buyercompany Tarafındaki Adetle Eşleşmedi.");
                throw new Exception("Belge Adedi Buyercompany Tarafındaki Adetle Eşleşmedi.");
            }
            if (document.DocumentInboundDeliveryOrderLineItemList != null && (Math.Abs(Math.Round(document.DocumentInboundDeliveryOrderLineItemList.Where(w => !w.GcRecord.HasValue).Sum(w => w.Quantity * w.PriceSales), 2) - document.TotalSales) > decimal.One))
            {
                _syncResult.IsSuccess = false;
                _syncResult.Message?.AppendLine("Belge Toplam Satış Tutarı Local Toplamla Eşleşmedi.");
                SyncLogManager.Error("Belge Toplam Satış Tutarı Local Toplamla Eşleşmedi.");
                throw new Exception("Belge Toplam Satış Tutarı Local Toplamla Eşleşmedi.");
            }
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // Runs only after both checks pass, on a new connection inside the same
                // transaction. It rewrites StatusCodeId and ModifiedOn from the document, matched
                // by Id.
                connection.Execute(@"UPDATE DocumentInboundDeliveryOrder SET StatusCodeId = @StatusCodeId, ModifiedOn = @ModifiedOn
                                        WHERE Id = @Id", document);
            }
            // This is set per document, so after a successful run the flag reflects the last
            // document checked.
            _syncResult.IsSuccess = true;
        }
    }
}
