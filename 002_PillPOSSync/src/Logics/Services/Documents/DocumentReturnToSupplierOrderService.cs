/*
 * Pushes locally pending return-to-supplier orders from SQL Server to the Pill WebAPI, one
 * document at a time. Syncronize sets the result labels and calls InternalPostDocument. That
 * method loops: it reads one pending header, attaches its line items, posts the whole document as
 * JSON, and on success clears IsPending so that the next query finds a different row. A failed
 * post is logged and thrown, which ends the loop; Syncronize turns the exception into a failed
 * SyncResult. On a 400 response, CheckDocumentWithApi compares the server's copy with the local
 * one and may clear IsPending even though the run still stops.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model.Documents;
using Pill.POS.Sync.Logics.Services.Abstracts;

namespace Pill.POS.Sync.Logics.Services.Documents
{
    /// <summary>
    /// Only the posting path is implemented. The pull and row-version overrides throw
    /// NotImplementedException, so Syncronize is the only path that does work.
    /// </summary>
    public class DocumentReturnToSupplierOrderService : BaseDocumentSyncService<DocumentReturnToSupplierOrder>
    {
        public DocumentReturnToSupplierOrderService(string token) : base(token)
        {
        }

        /// <summary>
        /// The group and service label are set before posting, so a result returned from the catch
        /// block still carries them. Exceptions from the database, the HTTP call or JSON handling
        /// are logged and reported as IsSuccess = false instead of propagating.
        /// </summary>
        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = "Return To Supplier Order";
                this.InternalPostDocument();
                return this.syncResult;
            }
            catch (Exception e)
            {
                syncResult.IsSuccess = false;
                // When Message is null the ?. skips the append, but the log line below is still
                // written.
                syncResult.Message?.AppendLine(
                    "Document can not be post to Pill WebAPI by following error: " +
                    ExceptionHelper.GetErrorMessage(e));
                SyncLogManager.Error("Document can not be post to Pill WebAPI by following error: " +
                                     ExceptionHelper.GetErrorMessage(e));
                return this.syncResult;
            }
        }

        /// <summary>
        /// One connection serves the whole batch. The method returns the shared syncResult normally
        /// only after no pending header is left.
        /// </summary>
        protected override SyncResult InternalPostDocument()
        {            using (var conn = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                DocumentReturnToSupplierOrder document;

                // The loop depends on each successful pass setting IsPending = 0; without that
                // update the same header would be selected and posted again forever. With three
                // pending headers it posts three times, then the fourth query returns null and the
                // loop exits.
                do
                {
                    // Top 1 with no ORDER BY takes any one pending header. FirstOrDefault yields
                    // null when none remain, which ends the loop.
                    document = conn
                        .Query<DocumentReturnToSupplierOrder>("select Top 1 * " +
                                                              "from Document_ReturnToSupplierOrder " +
                                                              "where IsPending = 1", null).FirstOrDefault();

                    if (document != null)
                    {
                        // A client is fetched for each document, and its default Authorization
                        // header is set to the bearer token before every post.
                        HttpClient httpClient = HttpConnectionHelper.GetHttpClient();
                        httpClient.DefaultRequestHeaders.Authorization =
                            new AuthenticationHeaderValue("Bearer", this.Token);
                        // Line items are stored in their own table and are loaded into the header
                        // first, so the API receives the complete document in one JSON body.
                        document.DocumentReturnToSupplierOrderLineItemList =
                            conn.Query<DocumentReturnToSupplierOrderLineItem>("select * " +
                                                                              "from Document_ReturnToSupplierOrderLineItem " +
                                                                              "where DocumentReturnToSupplierOrderGuid = @DocumentReturnToSupplierOrderGuid",
                                new {DocumentReturnToSupplierOrderGuid = document.DocumentReturnToSupplierOrderGuid}).ToList();

                        SyncLogManager.Info("DocumentReturnToSupplierOrder: " + document.DocumentNumber +
                                            " will be post to Pill WebAPI.");
                        syncResult.Message?.AppendLine("DocumentReturnToSupplierOrder: " + document.DocumentNumber +
                                                       " will be post to Pill WebAPI.");

                        // .Result blocks until the POST completes. The relative path
                        // "ReturnToSupplierOrders" is resolved against the client's BaseAddress.
                        var httpResponse =
                            httpClient.PostAsJsonAsync("ReturnToSupplierOrders", document).Result;

                        // The body read is started here but only read through .Result in the
                        // failure branches; on success the text is not used.
                        var resultContent = httpResponse.Content.ReadAsStringAsync();

                        if (!httpResponse.IsSuccessStatusCode)
                        {
                            // A 400 can mean the server already holds this document, in which case
                            // CheckDocumentWithApi may mark it as sent locally.
                            if (httpResponse.StatusCode == HttpStatusCode.BadRequest)
                            {
                                this.CheckDocumentWithApi(resultContent.Result, document);
                            }

                            // For 400 the message includes the response body; for other failure
                            // codes only the status code is reported.
                            if (httpResponse.StatusCode == HttpStatusCode.BadRequest)
                            {
                                this.syncResult.IsSuccess = false;
                                this.syncResult.Message?.AppendLine(
                                    "Document can not be post to Pill WebAPI by following error:" +
                                    string.Format("StatusCode = {0}", httpResponse.StatusCode) +
                                    " -- Response Message: " + resultContent.Result);
                                SyncLogManager.Error(
                                    "Document can not be post to Pill WebAPI by following error:" +
                                    string.Format("StatusCode = {0}", httpResponse.StatusCode) +
                                    " -- Response Message: " + resultContent.Result);
                            }
                            else
                            {
                                this.syncResult.IsSuccess = false;
                                this.syncResult.Message?.AppendLine(
                                    "Document can not be post to Pill WebAPI by following error:" +
                                    string.Format("StatusCode = {0}", httpResponse.StatusCode));
                                SyncLogManager.Error(
                                    "Document can not be post to Pill WebAPI by following error:" +
                                    string.Format("StatusCode = {0}", httpResponse.StatusCode));
                            }

                            // Throwing stops the batch, and any remaining pending headers wait for
                            // the next Syncronize call. If CheckDocumentWithApi has already
                            // cleared IsPending, this header will not be selected again.
                            throw new Exception(resultContent.Result);
                        }

                        // Dapper binds @DocumentReturnToSupplierOrderGuid from the document
                        // property of the same name. This update is what lets the next pass of the
                        // loop move on.
                        conn.Execute("Update Document_ReturnToSupplierOrder " +
                                     "Set " +
                                     "IsPending = 0 " +
                                     "where DocumentReturnToSupplierOrderGuid = @DocumentReturnToSupplierOrderGuid",
                            document);
                        this.syncResult.Message?.AppendLine("DocumentReturnToSupplierOrder: " + document.DocumentNumber +
                                                            " successfully post to Pill WebAPI.");
                        SyncLogManager.Info("DocumentReturnToSupplierOrder: " + document.DocumentNumber +
                                            " successfully post to Pill WebAPI.");
                    }
                } while (document != null);

                return this.syncResult;
            }
        }
        /// <summary>
        /// Accepts the server's copy only when it is signed and all ten compared fields equal the
        /// local values. A single mismatch leaves the row pending.
        /// </summary>
        private void CheckDocumentWithApi(string responseContent, DocumentReturnToSupplierOrder document)
        {
            List<bool> comparisonResult = new List<bool>();
            // Assumes the 400 body is a serialized order. If the body does not match that shape,
            // deserializing may throw, and the exception is caught by Syncronize; an empty body
            // gives null, which counts as not signed.
            DocumentReturnToSupplierOrder documentFromApi = JsonConvert.DeserializeObject<DocumentReturnToSupplierOrder>(responseContent);

            if (documentFromApi?.IsSigned == true)
            {
                comparisonResult.AddRange(new bool[]
                {
                    document.DocumentReturnToSupplierOrderGuid == documentFromApi.DocumentReturnToSupplierOrderGuid,
                    document.CashierName == documentFromApi.CashierName,
                    document.PosStoreFromGuid == documentFromApi.PosStoreFromGuid,
                    document.ShopSapCode == documentFromApi.ShopSapCode,
                    document.SupplierSapCode == documentFromApi.SupplierSapCode,
                    document.TotalCost == documentFromApi.TotalCost,
                    document.DocumentNumber == documentFromApi.DocumentNumber,
                    document.DocumentDate == documentFromApi.DocumentDate,
                    document.ItemsCount == documentFromApi.ItemsCount,
                    document.TotalSales == documentFromApi.TotalSales
                });

                // !Any(s => !s) is true only when every entry is true. For example, nine matches
                // plus one differing DocumentDate gives false, and nothing is written.
                if (!comparisonResult.Any(s => !s))
                {
                    // The local document is written, not documentFromApi. Because every compared
                    // total is equal, this writes the values the server already holds.
                    UpdateDocumentAndLineItems(document);
                }
            }
        }

        /// <summary>
        /// Opens its own connection instead of reusing the batch connection. It writes only header
        /// columns (TotalCost, ItemsCount, TotalSales and IsPending = 0) and leaves the line-item
        /// rows unchanged.
        /// </summary>
        private void UpdateDocumentAndLineItems(DocumentReturnToSupplierOrder document)
        {
            using (var conn = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                conn.Execute("Update Document_ReturnToSupplierOrder " +
                             "Set TotalCost = @TotalCost, " +
                             "ItemsCount = @ItemsCount, " +
                             "TotalSales = @TotalSales, " +
                             "IsPending = 0 " +
                             "where DocumentReturnToSupplierOrderGuid = @DocumentReturnToSupplierOrderGuid",
                    document);
            }
        }

        /// <summary>
        /// This and the overrides below exist to satisfy the base class; calling any of them throws
        /// NotImplementedException.
        /// </summary>
        protected override SyncResult InternalGet()
        {
            throw new NotImplementedException();
        }

        protected override long GetMaxRowVersion()
        {
            throw new NotImplementedException();
        }

        protected override void InsertOrUpdateObjects(IEnumerable<DocumentReturnToSupplierOrder> objects)
        {
            throw new NotImplementedException();
        }

        protected override void InternalInsertOrUpdateDocumentHeader(DocumentReturnToSupplierOrder document)
        {
            throw new NotImplementedException();
        }

        protected override void UpdateDocumentIfSuccess(DocumentReturnToSupplierOrder document)
        {
            throw new NotImplementedException();
        }
    }
}
