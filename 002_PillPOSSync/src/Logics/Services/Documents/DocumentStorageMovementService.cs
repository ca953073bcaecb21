/*
 * Pushes pending storage-movement documents from the local database to the central API, one per
 * loop pass, and runs a local manipulate command after each accepted post. Syncronize stamps the
 * group and service type on the shared syncResult, then calls InternalPostDocument to do the work,
 * and turns any exception into a failed result. Each pass reads the next header, attaches its line
 * items, and posts the document as JSON with the bearer Token. A non-success status is logged and
 * thrown, which ends the run.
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
    public class DocumentStorageMovementService : BaseDocumentSyncService<DocumentStorageMovement>
    {
        public DocumentStorageMovementService(string token) : base(token)
        {
        }

        /// <summary>
        /// The inherited syncResult is returned on both paths. On failure, IsSuccess is set false
        /// and one error line is added, so callers get a result instead of an exception. Message
        /// lines are skipped when Message is null.
        /// </summary>
        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = ServiceType.DocumentStorageMovement;
                InternalPostDocument();
                return syncResult;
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
            // One connection serves every read and the manipulate command for the whole run.
            using (var conn = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                DocumentStorageMovement document;
                // Loops until the pending query returns nothing, so the loop ends only if the
                // manipulate command makes a posted document stop matching that query.
                do
                {
                    document = conn.Query<DocumentStorageMovement>(StorageMovementDocumentSqlQuery.DocumentGetNewestItemToSendSqlCommand).FirstOrDefault();
                    if (document != null)
                    {
                        //DocumentStorageMovementLineItem
                        document.DocumentStorageMovementLineItemList = conn.Query<DocumentStorageMovementLineItem>(StorageMovementDocumentSqlQuery.DocumentLineItemGetByDocumentIdSqlCommand, new { DocumentStorageMovementGuid = document.DocumentStorageMovementGuid }).ToList();

                        //Sending --> Pos to Central Db
                        SyncLogManager.Info($"started to post storage move document; doc number : {document.DocumentNumber}");
                        syncResult.Message?.AppendLine($"started to post storage move document; doc number : {document.DocumentNumber}");

                        var httpClient = HttpConnectionHelper.GetHttpClient();
                        // On each pass, the helper's client gets the Token from the base class as
                        // a bearer header.
                        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);

                        var task = httpClient.PostAsJsonAsync("api/documentstoragemovement", document);
                        // Blocking on Result makes the post synchronous; a transport failure
                        // surfaces as an AggregateException caught in Syncronize.
                        var result = task.Result;
                        // The body is read before the status check because both error branches and
                        // the thrown exception use it.
                        var postResultAsStringTask = result.Content.ReadAsStringAsync();
                        if (!result.IsSuccessStatusCode)
                        {
                            // Only a BadRequest has its response body written to the message and
                            // the log; other failures record just the status code.
                            if (result.StatusCode == HttpStatusCode.BadRequest)
                            {
                                syncResult.IsSuccess = false;
                                syncResult.Message?.AppendLine($"http request error: {result.StatusCode}, content: {postResultAsStringTask.Result}");
                                SyncLogManager.Error($"http request error: {result.StatusCode}, content: {postResultAsStringTask.Result}");
                            }
                            else
                            {
                                syncResult.IsSuccess = false;
                                syncResult.Message?.AppendLine($"http request error: {result.StatusCode}");
                                SyncLogManager.Error($"http request error: {result.StatusCode}");
                            }

                            // Throwing leaves this document unmanipulated and stops the loop;
                            // documents already handled earlier in this run stay handled.
                            throw new Exception(postResultAsStringTask.Result);
                        }
                        //Manipulating
                        conn.Execute(StorageMovementDocumentSqlQuery.DocumentDocumentManipulateSqlCommand, document);

                        syncResult.Message?.AppendLine($"completed to post storage move document; doc number : {document.DocumentNumber}");
                        SyncLogManager.Info($"completed to post storage move document; doc number : {document.DocumentNumber}");
                    }
                } while (document != null);

                return syncResult;
            }
        }

        protected override SyncResult InternalGet()
        {
            throw new NotImplementedException();
        }
        protected override long GetMaxRowVersion()
        {
            throw new NotImplementedException();
        }
        protected override void InsertOrUpdateObjects(IEnumerable<DocumentStorageMovement> objects)
        {
            throw new NotImplementedException();
        }
        protected override void InternalInsertOrUpdateDocumentHeader(DocumentStorageMovement document)
        {
            throw new NotImplementedException();
        }
        protected override void UpdateDocumentIfSuccess(DocumentStorageMovement document)
        {
            throw new NotImplementedException();
        }
    }
}
