/*
 * Sends locally pending return-to-supplier documents from SQL Server to the Pill WebAPI, one at a
 * time, following the same loop as the order service but with its own tables and endpoint.
 * Syncronize labels the shared syncResult and calls InternalPostDocument. That method repeatedly
 * selects a pending header, loads its line items, posts it, and clears IsPending on success. A
 * failure logs the status and throws, which ends the batch. On a 400 response,
 * CheckDocumentWithApi may first clear IsPending when the server's signed copy matches on seven
 * fields.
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
    /// Only posting works here. The get, row-version and insert overrides throw
    /// NotImplementedException.
    /// </summary>
    public class DocumentReturnToSupplierService : BaseDocumentSyncService<DocumentReturnToSupplier>
    {
        public DocumentReturnToSupplierService(string token) : base(token)
        {
        }

        /// <summary>
        /// The catch block converts any exception thrown during posting into IsSuccess = false plus
        /// a log entry. The Group and ServiceType set first therefore still appear on a failed
        /// result.
        /// </summary>
        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = "Return To Supplier";
                this.InternalPostDocument();
                return this.syncResult;
            }
            catch (Exception e)
            {
                syncResult.IsSuccess = false;
                // When Message is null the append is skipped, but SyncLogManager still records the
                // error.
                syncResult.Message?.AppendLine(
                    "Document can not be post to Pill WebAPI by following error: " +
                    ExceptionHelper.GetErrorMessage(e));
                SyncLogManager.Error("Document can not be post to Pill WebAPI by following error: " +
                                     ExceptionHelper.GetErrorMessage(e));
                return this.syncResult;
            }
        }

        /// <summary>
        /// Uses a single connection for every document in the run, and returns the shared
        /// syncResult only after the pending query comes back empty.
        /// </summary>
        protected override SyncResult InternalPostDocument()
        {            using (var conn = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                DocumentReturnToSupplier document;

                // Termination depends on the IsPending = 0 update after each successful post.
                // Without it the same row would be selected again on every pass.
                do
                {
                    // Top 1 with no ORDER BY selects any pending header. A null from
                    // FirstOrDefault means nothing is left to send.
                    document = conn
                        .Query<DocumentReturnToSupplier>("select Top 1 * " +
                                                              "from Document_ReturnToSupplier " +
                                                              "where IsPending = 1", null).FirstOrDefault();

                    if (document != null)
                    {
                        // The bearer token is assigned to the client's default headers again for
                        // each document.
                        HttpClient httpClient = HttpConnectionHelper.GetHttpClient();
                        httpClient.DefaultRequestHeaders.Authorization =
                            new AuthenticationHeaderValue("Bearer", this.Token);
                        // Line items are queried by the header Guid and attached before posting,
                        // so one request carries the header and all of its lines.
                        document.DocumentReturnToSupplierLineItemList =
                            conn.Query<DocumentReturnToSupplierLineItem>("select * " +
                                                                              "from Document_ReturnToSupplierLineItem " +
                                                                              "where DocumentReturnToSupplierGuid = @DocumentReturnToSupplierGuid",
                                new {DocumentReturnToSupplierGuid = document.DocumentReturnToSupplierGuid}).ToList();

                        SyncLogManager.Info("DocumentReturnToSupplier: " + document.DocumentNumber +
                                            " will be post to Pill WebAPI.");
                        syncResult.Message?.AppendLine("DocumentReturnToSupplier: " + document.DocumentNumber +
                                                       " will be post to Pill WebAPI.");

                        // The call blocks on .Result. "ReturnToSuppliers" is a relative URI and
                        // depends on the client's BaseAddress.
                        var httpResponse =
                            httpClient.PostAsJsonAsync("ReturnToSuppliers", document).Result;

                        // The body text is only taken, via .Result, in the failure paths below.
                        var resultContent = httpResponse.Content.ReadAsStringAsync();

                        if (!httpResponse.IsSuccessStatusCode)
                        {
                            // A 400 body is checked against the local document, because the server
                            // may already have a signed copy of it.
                            if (httpResponse.StatusCode == HttpStatusCode.BadRequest)
                            {
                                this.CheckDocumentWithApi(resultContent.Result, document);
                            }

                            // The 400 branch logs the response body along with the status; any
                            // other non-success code logs only the status.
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

                            // The thrown exception carries the response body and is caught in
                            // Syncronize. This header stays pending unless CheckDocumentWithApi
                            // cleared it.
                            throw new Exception(resultContent.Result);
                        }

                        // Dapper takes @DocumentReturnToSupplierGuid from the document's property
                        // of the same name. Clearing the flag lets the next pass pick another row.
                        conn.Execute("Update Document_ReturnToSupplier " +
                                     "Set " +
                                     "IsPending = 0 " +
                                     "where DocumentReturnToSupplierGuid = @DocumentReturnToSupplierGuid",
                            document);
                        this.syncResult.Message?.AppendLine("DocumentReturnToSupplier: " + document.DocumentNumber +
                                                            " successfully post to Pill WebAPI.");
                        SyncLogManager.Info("DocumentReturnToSupplier: " + document.DocumentNumber +
                                            " successfully post to Pill WebAPI.");
                    }
                } while (document != null);

                return this.syncResult;
            }
        }
        /// <summary>
        /// Compares seven fields, including both related document numbers. TotalCost, which
        /// UpdateDocumentAndLineItems also writes, is not among them. The server's copy must be
        /// signed and every field must match before the row is updated.
        /// </summary>
        private void CheckDocumentWithApi(string responseContent, DocumentReturnToSupplier document)
        {
            List<bool> comparisonResult = new List<bool>();
            DocumentReturnToSupplier documentFromApi = JsonConvert.DeserializeObject<DocumentReturnToSupplier>(responseContent);

            if (documentFromApi.IsSigned == true)
            {
                comparisonResult.AddRange(new bool[]
                {
                    document.DocumentReturnToSupplierGuid == documentFromApi.DocumentReturnToSupplierGuid,
                    document.DocumentInboundDeliveryOrderNumber ==
                    documentFromApi.DocumentInboundDeliveryOrderNumber,
                    document.DocumentReturnToSupplierOrderNumber ==
                    documentFromApi.DocumentReturnToSupplierOrderNumber,
                    document.DocumentNumber == documentFromApi.DocumentNumber,
                    document.DocumentDate == documentFromApi.DocumentDate,
                    document.ItemsCount == documentFromApi.ItemsCount,
                    document.TotalSales == documentFromApi.TotalSales
                });

                // True only when no entry in the list is false. With seven matches it writes; with
                // six matches and one mismatch it does nothing.
                if (!comparisonResult.Any(s => !s))
                {
                    // The local document's values are written, not the server's copy's.
                    UpdateDocumentAndLineItems(document);
                }
            }
        }

        /// <summary>
        /// Runs on a fresh connection, separate from the batch connection. It updates only the
        /// header row's totals, count and IsPending flag.
        /// </summary>
        private void UpdateDocumentAndLineItems(DocumentReturnToSupplier document)
        {
            using (var conn = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                conn.Execute("Update Document_ReturnToSupplier " +
                             "Set TotalCost = @TotalCost, " +
                             "ItemsCount = @ItemsCount, " +
                             "TotalSales = @TotalSales, " +
                             "IsPending = 0 " +
                             "where DocumentReturnToSupplierGuid = @DocumentReturnToSupplierGuid",
                    document);
            }
        }

        /// <summary>
        /// This and the remaining overrides satisfy the base class and throw if called.
        /// </summary>
        protected override void UpdateDocumentIfSuccess(DocumentReturnToSupplier document)
        {
            throw new NotImplementedException();
        }

        protected override SyncResult InternalGet()
        {
            throw new NotImplementedException();
        }

        protected override long GetMaxRowVersion()
        {
            throw new NotImplementedException();
        }

        protected override void InsertOrUpdateObjects(IEnumerable<DocumentReturnToSupplier> objects)
        {
            throw new NotImplementedException();
        }

        protected override void InternalInsertOrUpdateDocumentHeader(DocumentReturnToSupplier document)
        {
            throw new NotImplementedException();
        }
    }
}
