/*
 * Pulls inbound delivery order documents from a web API into the local SQL Server database, then
 * pushes locally pending ones back to the API. Syncronize runs two phases in order. InternalGet
 * pages through the API by the highest locally stored row version until the API returns an empty
 * list. InternalPostDocument then posts pending documents one at a time. Each incoming document
 * goes through a header write, a line item write and UpdateDocumentIfSuccess, which checks item
 * count and sales total before the final update. All steps share the inherited syncResult, whose
 * IsSuccess and Message collect the outcome, and any exception ends the run in Syncronize's catch.
 */
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model.Documents;
using Pill.POS.Sync.Logics.Resources;
using Pill.POS.Sync.Logics.Services.Abstracts;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Pill.POS.Sync.Logics.Services.Documents
{
    /// <summary>
    /// Giris Irsaliyesi API'dan veri cekip Local database'e basar.
    /// Senkronizasyon onayi yapar.
    /// </summary>
    public class DocumentInboundDeliveryOrderService : BaseDocumentSyncService<DocumentInboundDeliveryOrder>
    {
        /// <summary>
        /// The token goes to the base class and is later sent as the Authorization header value of
        /// each POST in InternalPostDocument.
        /// </summary>
        public DocumentInboundDeliveryOrderService(string token) : base(token)
        {
        }

        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            // Exceptions from any step, including the deliberate ones on failed validation or HTTP
            // errors, become a failed result here instead of propagating to the caller.
            try
            {
                // syncResult is inherited state shared by every method below. Setting Group and
                // ServiceType first means the result is labelled even when a later step throws.
                syncResult.Group = syncGroup;
                syncResult.ServiceType = Localization.DocumentInboundDeliveryOrder;

                //API'yi kontrol eder.
                InternalGet();

                //API'da olmayanlari gonderir.
                InternalPostDocument();

                //Senk sonlandi
                return syncResult;
            }
            catch (Exception ex)
            {
                // Message is null-checked before use. The error is still logged through
                // SyncLogManager either way.
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine("Bir hata oluştu:" + ExceptionHelper.GetErrorMessage(ex));
                SyncLogManager.Error("Bir hata oluştu:" + ExceptionHelper.GetErrorMessage(ex));
                return syncResult;
            }
        }

        /// <summary>
        /// API'daki veriyi Localdeki ile senkronize eder.
        /// </summary>
        /// <returns></returns>
        protected override SyncResult InternalGet()
        {
            // control records whether the last page held any documents. The loop also stops as
            // soon as a step sets IsSuccess to false, such as a signed document in
            // InsertOrUpdateObjects.
            bool control;

            do
            {
                // The max is re-read on each pass, so the next request starts from whatever the
                // previous pass saved. With no row from the procedure it is 0, and the API is
                // asked from the start.
                long max = GetMaxRowVersion();
                HttpResponseMessage response = GetDocumentsFromApi(string.Format(SyncPaths.DOCUMENT_INBOUND_DELIVERY_ORDER_GET_OP, max));

                // A non-success status ends the whole sync. The status code and response body are
                // recorded and thrown to Syncronize, so InternalPostDocument does not run.
                if (!response.IsSuccessStatusCode)
                {
                    syncResult.IsSuccess = false;
                    syncResult.Message?.AppendLine(string.Format(Localization.Response2, response.StatusCode) + Environment.NewLine + response.Content.ReadAsStringAsync().Result);
                    throw new Exception(string.Format(Localization.Response2, response.StatusCode) + Environment.NewLine + response.Content.ReadAsStringAsync().Result);
                }

                // If the body is the JSON literal null, the deserializer returns null and the
                // Count below throws, which Syncronize's catch records.
                List<DocumentInboundDeliveryOrder> fetchedObjects = JsonConvert.DeserializeObject<List<DocumentInboundDeliveryOrder>>(response.Content.ReadAsStringAsync().Result);

                control = fetchedObjects.Count > 0;

                SyncLogManager.Info(string.Format(Localization.MaxRowVersionControl, max, fetchedObjects.Count));
                syncResult.Message?.AppendLine(string.Format(Localization.MaxRowVersionControl, max, fetchedObjects.Count));

                if (fetchedObjects.Count > 0)
                {
                    InsertOrUpdateObjects(fetchedObjects);
                }


            } while (control && syncResult.IsSuccess);

            return syncResult;
        }

        /// <summary>
        /// Local db'de en büyük row versiyonu alır.
        /// </summary>
        /// <returns></returns>
        protected override long GetMaxRowVersion()
        {
            using SqlConnection sqlConnectionSp = new SqlConnection(DatabaseConnectionManager.GetConnectionString());
            // Dapper returns default(long), i.e. 0, when the procedure yields no row.
            return sqlConnectionSp.QueryFirstOrDefault<long>(DatabaseProcedures.SP_DOCUMENT_INBOUND_DELIVERY_ORDER_GET, commandType: System.Data.CommandType.StoredProcedure);
        }

        /// <summary>
        /// API'dan gelen belgelerin Header ve Satır bilgilerini Local'e ekler veya günceller.
        /// </summary>
        /// <param name="objects"></param>
        protected override void InsertOrUpdateObjects(IEnumerable<DocumentInboundDeliveryOrder> objects)
        {
            // Documents are processed in API order, and each is fully written before the next one
            // is read.
            foreach (var entity in objects)
            {
                //Belge imzalanmis ise üzerinde güncelleme yapamayız.
                if (entity.IsSigned == true)
                {
                    // Returning leaves the rest of this page unwritten and, with IsSuccess false,
                    // also ends the paging loop in InternalGet. Documents earlier in the page are
                    // already saved.
                    syncResult.IsSuccess = false;
                    syncResult.Message?.AppendLine(string.Format(Localization.BelgeImzalandiSpecific, entity.DocumentNumber, entity.SignedDate));
                    return;
                }

                // Header and lines are written before UpdateDocumentIfSuccess validates them, each
                // on its own connection. A failed check therefore throws after both have been
                // executed, and only the final update procedure is skipped.
                InternalInsertOrUpdateDocumentHeader(entity);
                InternalInsertOrUpdateDocumentLineItems(entity.DocumentInboundDeliveryOrderLineItemList);
                UpdateDocumentIfSuccess(entity);

                //Iade ve Odunc türündeki belgeler için onay kontrol prosedürlerini çalıştırır.
                if (entity.DeliveryType == "Iade" || entity.DeliveryType == "Iade_Maliyetine" || entity.DeliveryType == "Odunc")
                {
                    SyncLogManager.Info(Localization.DocumentSigning2 + entity.DocumentNumber);

                    using SqlConnection sqlConnectionSp = new SqlConnection(DatabaseConnectionManager.GetConnectionString());
                    // Only the three delivery type strings above trigger these two procedures. The
                    // pending one runs without parameters; the done one gets the document guid and
                    // a fixed partner code.
                    sqlConnectionSp.Execute(DatabaseProcedures.SP_CONTROL_GIBORTAONAY_PENDING);
                    sqlConnectionSp.Execute(DatabaseProcedures.SP_CONTROL_GIBORTAONAY_DONE, new { SyncGuid = entity.DocumentInboundDeliveryOrderGuid, PartnerSyncCode = "TablerPosApiIrsaliye" });

                    SyncLogManager.Info(Localization.DocumentSigning1 + entity.DocumentNumber + Localization.DocumentSigning3);
                }
            }
        }

        /// <summary>
        /// Yeni irsaliye header bilgileri ekler veya günceller
        /// </summary>
        /// <param name="document"></param>
        protected override void InternalInsertOrUpdateDocumentHeader(DocumentInboundDeliveryOrder document)
        {
            using SqlConnection sqlConnection = new SqlConnection(DatabaseConnectionManager.GetConnectionString());

            // The procedure takes no parameters, and its first row is used as the local business
            // partner. A missing row aborts the sync.
            var businessPartner = sqlConnection.QueryFirstOrDefault<Model.Organization.BusinessPartner>(DatabaseProcedures.SP_CONTROL_SOURCETAXPAYER_SYNCCODE);

            if (businessPartner == null)
                throw new Exception(Localization.BSError1);

            // A document is accepted only when this partner is its consignee or its consignor. For
            // example, with local SapCode 100, a document from 200 to 100 is written, while one
            // from 200 to 300 throws.
            if (document.ConsigneeSapCode == businessPartner.SapCode || document.ConsignorSapCode == businessPartner.SapCode)
                sqlConnection.Execute(DatabaseProcedures.SP_DOCUMENT_INBOUND_DELIVERY_ORDER, document);
            else
                throw new Exception(Localization.BSError2);
        }

        /// <summary>
        /// Yeni irsaliye lineitems bilgileri ekler veya günceller
        /// </summary>
        /// <param name="documentInboundDeliveryOrderLineItems"></param>
        private void InternalInsertOrUpdateDocumentLineItems(List<DocumentInboundDeliveryOrderLineItem> documentInboundDeliveryOrderLineItems)
        {
            using SqlConnection sqlConnection = new SqlConnection(DatabaseConnectionManager.GetConnectionString());
            // Dapper executes the procedure once per element of the list, so an empty list writes
            // no lines.
            sqlConnection.Execute(DatabaseProcedures.SP_DOCUMENT_INBOUND_DELIVERY_ORDER_LINEITEM, documentInboundDeliveryOrderLineItems);
        }

        /// <summary>
        /// Document ve lineitems ekledikten sonra ilgili belgenin itemsCount ve SyncSuccess kolonunu günceller.
        /// </summary>
        /// <param name="document"></param>
        protected override void UpdateDocumentIfSuccess(DocumentInboundDeliveryOrder document)
        {
            // ItemsCount must equal the number of lines whose GcRecord has no value, so lines
            // carrying a GcRecord do not count. A null list gives null, which fails unless
            // ItemsCount is also null. Example: 4 lines, one with GcRecord set, require ItemsCount
            // 3.
            if (document.ItemsCount != document.DocumentInboundDeliveryOrderLineItemList?.Count(w => !w.GcRecord.HasValue))
            {
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine(Localization.ItemCountError);
                SyncLogManager.Error(Localization.ItemCountError);
                throw new Exception(Localization.ItemCountError);
            }
            
            if (document.DocumentInboundDeliveryOrderLineItemList != null)
            {
                // Quantity times PriceSales is summed over the lines without GcRecord, rounded to
                // two decimals, and may differ from TotalSales by at most 1. Example: 2 x 12.50
                // plus 1 x 4.25 is 29.25, so TotalSales 30.10 passes (0.85) and 30.30 fails
                // (1.05).
                if (Math.Abs(Math.Round(document.DocumentInboundDeliveryOrderLineItemList.Where(w => !w.GcRecord.HasValue).Sum(w => w.Quantity * w.PriceSales), 2) - document.TotalSales) > decimal.One)
                {
                    syncResult.IsSuccess = false;
                    syncResult.Message?.AppendLine(Localization.TotalSalesError);
                    SyncLogManager.Error(Localization.TotalSalesError);
                    throw new Exception(Localization.TotalSalesError);
                }
            }


            using SqlConnection sqlConnection = new SqlConnection(DatabaseConnectionManager.GetConnectionString());
            // Reached only after both checks pass. The procedure receives the document's
            // properties as parameters.
            sqlConnection.Execute(DatabaseProcedures.SP_DOCUMENT_INBOUND_DELIVERY_ORDER_UPDATE, document);

            // IsSuccess is set back to true for each saved document, overwriting any earlier false
            // on the shared result.
            syncResult.IsSuccess = true;
            syncResult.Message?.AppendLine(Localization.DataDBSave);
            SyncLogManager.Info(Localization.DataDBSave + Environment.NewLine + Localization.CreatedByName + document.CreatedBy + Environment.NewLine + Localization.ModifiedByName + document.ModifiedBy + Environment.NewLine);
        }

        /// <summary>
        /// Local'da senkronize edilmeyen belgeleri WebApiye post eder.
        /// </summary>
        /// <returns></returns>
        protected override SyncResult InternalPostDocument()
        {
            using SqlConnection sqlConnectionSp = new SqlConnection(DatabaseConnectionManager.GetConnectionString());

            // One connection serves the whole loop. Each pass asks the pending procedure again and
            // takes its first row, and the loop ends only when that procedure returns nothing. The
            // POST_DONE step is therefore what lets the next pass reach a different document.
            bool control;
            do
            {
                DocumentInboundDeliveryOrder inboundDeliveryOrder = sqlConnectionSp.Query<DocumentInboundDeliveryOrder>(DatabaseProcedures.SP_CONTROL_DOCUMENT_INBOUND_DELIVERY_ORDER).FirstOrDefault();
                control = inboundDeliveryOrder != null;

                if (control)
                {
                    // A client is fetched and the authorization header is set on every pass,
                    // before the line items are attached to the header loaded above.
                    var httpClient = HttpConnectionHelper.GetHttpClient();
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppResources.AuthorizationHeaderScheme, Token);

                    //Itemsları alır.
                    inboundDeliveryOrder.DocumentInboundDeliveryOrderLineItemList = sqlConnectionSp.Query<DocumentInboundDeliveryOrderLineItem>(DatabaseProcedures.SP_CONTROL_DOCUMENT_INBOUND_DELIVERY_ORDER_LINEITEM, new { SyncGuid = inboundDeliveryOrder.DocumentInboundDeliveryOrderGuid }, null, true, null, null).ToList();

                    SyncLogManager.Info(Localization.PostDocument1 + inboundDeliveryOrder.DocumentNumber);
                    syncResult.Message?.AppendLine(Localization.PostDocument1 + inboundDeliveryOrder.DocumentNumber);

                    // The POST blocks on Result, and the document is serialized with its freshly
                    // loaded line items attached.
                    var result = httpClient.PostAsJsonAsync(SyncPaths.DOCUMENT_INBOUND_DELIVERY_ORDER_POST_OP, inboundDeliveryOrder).Result;

                    // Only the task is kept here; its Result is read below, where needed.
                    var resultContent = result.Content.ReadAsStringAsync();

                    if (!result.IsSuccessStatusCode)
                    {
                        //Bu bütünlük ihlali ise document ve line item'ı tekrar alıp kontrol eder.
                        if (result.StatusCode == HttpStatusCode.BadRequest)
                        {
                            // For 400 responses the body is treated as the API's copy of the
                            // document and may update the local row. The throw below still follows
                            // and ends the sync.
                            CheckDocumentWithApi(resultContent.Result, inboundDeliveryOrder);
                        }

                        if (result.StatusCode == HttpStatusCode.BadRequest)
                        {
                            syncResult.IsSuccess = false;
                            syncResult.Message?.AppendLine(Localization.PostDocument2 + string.Format(Localization.PostDocument3, result.StatusCode) + Environment.NewLine + resultContent.Result);
                            SyncLogManager.Error(Localization.PostDocument2 + string.Format(Localization.PostDocument3, result.StatusCode) + Environment.NewLine + resultContent.Result);
                        }
                        else
                        {
                            syncResult.IsSuccess = false;
                            syncResult.Message?.AppendLine(Localization.PostDocument2 + string.Format(Localization.PostDocument3, result.StatusCode));
                            SyncLogManager.Error(Localization.PostDocument2 + string.Format(Localization.PostDocument3, result.StatusCode));
                        }

                        
                        // Any failed POST, reconciled or not, aborts the loop and leaves the
                        // remaining pending documents unposted in this run.
                        throw new Exception(resultContent.Result);
                    }

                    ///Kontrol başarılı ise belgenin senkronize edildiğini belirten bilgileri Localdeki belgenin içine gönderir.
                    sqlConnectionSp.Execute(DatabaseProcedures.SP_DOCUMENT_INBOUND_DELIVERY_ORDER_POST_DONE, inboundDeliveryOrder);

                    syncResult.Message?.AppendLine(Localization.MainLogs + inboundDeliveryOrder.DocumentNumber + Localization.SyncCompleted);
                    SyncLogManager.Info(Localization.MainLogs + inboundDeliveryOrder.DocumentNumber + Localization.SyncCompleted);
                }


            } while (control);

            return syncResult;
        }

        /// <summary>
        /// Post işlemi hata ile döndüyse API'daki belgeyi karşılaştırır ve uygun ise Local'deki belgeyi günceller.
        /// </summary>
        /// <param name="responseContent"></param>
        /// <param name="document"></param>
        private void CheckDocumentWithApi(string responseContent, DocumentInboundDeliveryOrder document)
        {
            List<bool> result = new List<bool>();

            // If the body is not JSON, the deserializer throws here and skips the logging after
            // this call; Syncronize's catch records the failure instead.
            DocumentInboundDeliveryOrder documentInboundDeliveryOrder = JsonConvert.DeserializeObject<DocumentInboundDeliveryOrder>(responseContent);

            //Belge API'da imzalı geldiyse sadece imzalı olan bilgiyi Update eder, lineitems'lara dokunmaz.
            if (documentInboundDeliveryOrder?.IsSigned == true)
            {
                // All ten header fields must match exactly, and line items are not compared. Any
                // mismatch, or an unsigned API copy, leaves the local document unchanged.
                result.AddRange(new[] {
                    document.DocumentInboundDeliveryOrderGuid == documentInboundDeliveryOrder.DocumentInboundDeliveryOrderGuid,
                    document.DocumentNumber == documentInboundDeliveryOrder.DocumentNumber,
                    document.DocumentDate == documentInboundDeliveryOrder.DocumentDate,
                    document.ConsignorSapCode == documentInboundDeliveryOrder.ConsignorSapCode,
                    document.ConsigneeSapCode == documentInboundDeliveryOrder.ConsigneeSapCode,
                    document.ContractNumber == documentInboundDeliveryOrder.ContractNumber,
                    document.ContractDate == documentInboundDeliveryOrder.ContractDate,
                    document.DeliveryType == documentInboundDeliveryOrder.DeliveryType,
                    document.ItemsCount == documentInboundDeliveryOrder.ItemsCount,
                    document.TotalSales == documentInboundDeliveryOrder.TotalSales
                });

                // No false in the list means every one of the ten comparisons held.
                if (!result.Any(s => s == false))
                {
                    UpdateDocumentAndLineItems(document);
                }
            }
        }

        /// <summary>
        /// API'daki belge ile uyumlu ise Local'deki belgeyi Update eder.
        /// </summary>
        /// <param name="document"></param>
        private void UpdateDocumentAndLineItems(DocumentInboundDeliveryOrder document)
        {
            using SqlConnection sqlConnection = new SqlConnection(DatabaseConnectionManager.GetConnectionString());
            // Only the document object is passed as parameters; its line items are not written
            // separately here.
            sqlConnection.Execute(DatabaseProcedures.SP_DOCUMENT_INBOUND_DELIVERY_ORDER_POST_NOT_COMPLETED_UPDATE, document);
        }
    }
}
