/*
 * Sends each pending write-off document from the local database to the central API, one per loop
 * pass, and marks it locally once the API accepts it. Syncronize stamps the shared syncResult and
 * converts any exception into a failed result. InternalPostDocument reads the next header and its
 * line items, posts them with the bearer Token, and on success calls UpdateDocumentIfSuccess. On a
 * BadRequest, CheckDocumentWithApi compares the API's copy of the document with the local one and
 * may run a separate local update before the failure is still thrown.
 */
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model.Documents;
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
    public class DocumentWriteOffService : BaseDocumentSyncService<DocumentWriteOff>
    {
        public DocumentWriteOffService(string token) : base(token)
        {
        }

        /// <summary>
        /// Returns the same syncResult object that InternalPostDocument fills. An exception from
        /// the loop, from the HTTP call, or from deserializing a BadRequest body ends up here,
        /// marks the run failed and adds one error line.
        /// </summary>
        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = ServiceType.DocumentWriteOff;
                return InternalPostDocument();
            }
            catch (Exception ex)
            {
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine($"Error: {ExceptionHelper.GetErrorMessage(ex)}");
                SyncLogManager.Error($"Error: {ExceptionHelper.GetErrorMessage(ex)}");
                return syncResult;
            }
        }
        protected override SyncResult InternalPostDocument()
        {
            // This connection only feeds the header and line-item reads; both manipulate commands
            // open connections of their own.
            using (var conn = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                DocumentWriteOff document;
                // The loop ends only when the pending query returns no row, so it depends on
                // DocumentDocumentManipulateSqlCommand making the posted document stop matching.
                // Any thrown exception also ends it, leaving later documents for another run.
                do
                {
                    document = conn.Query<DocumentWriteOff>(WriteOffDocumentSqlQueries.DocumentGetNewestItemToSendSqlCommand).FirstOrDefault();
                    if (document != null)
                    {
                        // A client is fetched from the helper on every pass and given the Token
                        // from the base class before the request is built.
                        var httpClient = HttpConnectionHelper.GetHttpClient();
                        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);

                        document.DocumentWriteOffLineItemList = conn.Query<DocumentWriteOffLineItem>(WriteOffDocumentSqlQueries.DocumentLineItemGetByDocumentIdSqlCommand, new { DocumentWriteOffGuid = document.DocumentWriteOffGuid }).ToList();

                        //Sending --> Pos to Central Db
                        SyncLogManager.Info($"started to post write off document; doc number : {document.DocumentNumber}");
                        syncResult.Message?.AppendLine($"started to post write off document; doc number : {document.DocumentNumber}");

                        var task = httpClient.PostAsJsonAsync("api/documentwriteoff", document);
                        // Blocking on Result makes the send synchronous; a transport failure
                        // arrives as an AggregateException and is handled in Syncronize.
                        var result = task.Result;
                        // The body is read before the status check because the BadRequest check,
                        // the message and the thrown exception all use it.
                        var postResultAsStringTask = result.Content.ReadAsStringAsync();
                        if (!result.IsSuccessStatusCode)
                        {
                            if (result.StatusCode == HttpStatusCode.BadRequest)
                            {
                                // Even when this check updates the local document, execution
                                // continues below, so the run is still reported as failed and the
                                // loop stops.
                                CheckDocumentWithApi(postResultAsStringTask.Result, document);
                            }

                            syncResult.IsSuccess = false;
                            syncResult.Message?.AppendLine($"http request error: {result.StatusCode}, content: {postResultAsStringTask.Result}");
                            // Only the status code goes to the log, while the sync message also
                            // carries the body.
                            SyncLogManager.Error($"http request error: {result.StatusCode}");
                            throw new Exception(postResultAsStringTask.Result);
                        }
                        //Manipulating
                        UpdateDocumentIfSuccess(document);

                        syncResult.Message?.AppendLine($"completed to post write off document; doc number : {document.DocumentNumber}");
                        SyncLogManager.Info($"completed to post write off document; doc number : {document.DocumentNumber}");
                    }
                } while (document != null);

                return syncResult;
            }
        }
        /// <summary>
        /// Handles a BadRequest body by parsing it as a DocumentWriteOff.
        /// DocumentItemManipulateSqlCommand is applied only when the API marks the document signed
        /// and all ten compared fields match the local document. A body that is not valid JSON
        /// makes DeserializeObject throw, which skips the caller's error lines and lands in
        /// Syncronize.
        /// </summary>
        private void CheckDocumentWithApi(string responseContent, DocumentWriteOff document)
        {
            var documentCompareStatus = new List<bool>();
            var responseDocument = JsonConvert.DeserializeObject<DocumentWriteOff>(responseContent);

            // An empty body or a null IsSigned counts as not signed.
            if (responseDocument?.IsSigned == true)
            {
                documentCompareStatus.AddRange(new bool[]{
                    document.DocumentWriteOffGuid == responseDocument.DocumentWriteOffGuid,
                    document.ShopSapCode == responseDocument.ShopSapCode,
                    document.DocumentDate == responseDocument.DocumentDate,
                    document.DocumentNumber == responseDocument.DocumentNumber,
                    document.DocumentWriteOffReasonGuid == responseDocument.DocumentWriteOffReasonGuid,
                    document.CashierName == responseDocument.CashierName,
                    document.ItemsCount == responseDocument.ItemsCount,
                    document.PosStoreFromGuid == responseDocument.PosStoreFromGuid,
                    document.TotalSales == responseDocument.TotalSales,
                    document.TotalCost == responseDocument.TotalCost
                });

                // No false entry means all ten comparisons held. For example, if every field
                // matches except TotalCost, the list holds one false and no update runs.
                if (!documentCompareStatus.Any(s => s == false))
                {
                    UpdateDocument(document);
                }
            }
        }
        /// <summary>
        /// Uses its own connection and binds the command's parameters from the document's
        /// properties.
        /// </summary>
        private void UpdateDocument(DocumentWriteOff document)
        {
            using (var conn = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                conn.Execute(WriteOffDocumentSqlQueries.DocumentItemManipulateSqlCommand, document);
            }
        }
        /// <summary>
        /// Marks the document by its DocumentWriteOffGuid alone, on a fresh connection. The caller
        /// writes the same completion line again after this returns.
        /// </summary>
        protected override void UpdateDocumentIfSuccess(DocumentWriteOff document)
        {
            using (var conn = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                conn.Execute(WriteOffDocumentSqlQueries.DocumentDocumentManipulateSqlCommand, new { DocumentWriteOffGuid = document.DocumentWriteOffGuid });
            }

            syncResult.Message?.AppendLine($"completed to post write off document; doc number : {document.DocumentNumber}");
            SyncLogManager.Info($"completed to post write off document; doc number : {document.DocumentNumber}");
        }
        protected override SyncResult InternalGet()
        {
            throw new NotImplementedException();
        }
        protected override long GetMaxRowVersion()
        {
            throw new NotImplementedException();
        }
        protected override void InsertOrUpdateObjects(IEnumerable<DocumentWriteOff> objects)
        {
            throw new NotImplementedException();
        }
        protected override void InternalInsertOrUpdateDocumentHeader(DocumentWriteOff document)
        {
            throw new NotImplementedException();
        }
    }
}
