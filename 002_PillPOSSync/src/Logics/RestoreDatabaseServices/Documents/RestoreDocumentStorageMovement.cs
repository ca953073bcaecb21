/*
 * Pulls storage movement documents from the sync API in batches and writes them into the local SQL
 * Server database. Restore wraps GetAndInsertObjects, which keeps asking a stored procedure for
 * the last local index, requests the documents after it and hands each non-empty batch to
 * InsertObjects. Each document is written as a header row, then its line item rows, and is flagged
 * IsSuccess = 1 once its item count checks out. Every step records progress or failure in the
 * inherited _syncResult, and any exception ends the whole run inside Restore.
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

namespace Pill.POS.Sync.Logics.RestoreDatabaseServices.Documents
{
    public class RestoreDocumentStorageMovement : BaseRestoreService<DocumentStorageMovement>, IRestoreDocumentInsertService<DocumentStorageMovement>, IRestoreDocumentUpdate<DocumentStorageMovement>, IRestoreService
    {
        public RestoreDocumentStorageMovement(string token) : base(token) { }
        /// <summary>
        /// Entry point for a run. Any exception thrown below, including a failed HTTP call or a
        /// rejected document, is caught here, so the caller gets a SyncResult with IsSuccess false
        /// and the error text appended rather than an exception.
        /// </summary>
        public SyncResult Restore()
        {
            try
            {
                this._syncResult.ServiceType = "DocumentStorageMovement";
                return GetAndInsertObjects();
            }
            catch (Exception ex)
            {
                this._syncResult.IsSuccess = false;
                this._syncResult.Message
                    ?.AppendLine("Error-> " + ExceptionHelper.GetErrorMessage(ex));
                SyncLogManager.Error("Error-> " + ExceptionHelper.GetErrorMessage(ex));
                return this._syncResult;
            }
        }
        public override SyncResult GetAndInsertObjects()
        {
            bool shouldFurtherProcess = false;
            // The loop runs until the API returns an empty batch. The max index is read again on
            // each pass, so each request starts from whatever the stored procedure reports after
            // the previous batch was written. An empty first response ends the run after one
            // request.
            do
            {
                var lastMaxId = GetMaxValue();
                var response = GetObjectsFromApi($"api/DocumentLoader/DocumentStorageMovement/{lastMaxId}");
                // A non-success status marks the result failed and throws, which stops paging;
                // Restore catches the exception and returns the result.
                if (!response.IsSuccessStatusCode)
                {
                    this._syncResult.IsSuccess = false;
                    this._syncResult.Message
                        ?.AppendLine($"Error with {"DocumentStorageMovement"}-> " + response.StatusCode + " : " + response.Content.ReadAsStringAsync().Result);
                    throw new Exception($"Error with {"DocumentStorageMovement"}-> " + response.StatusCode + " : " + response.Content.ReadAsStringAsync().Result);
                }
                string responseContent = response.Content.ReadAsStringAsync().Result;
                var documentList = JsonConvert.DeserializeObject<List<DocumentStorageMovement>>(responseContent);
                // The flag is taken from the batch size before inserting, so any non-empty batch
                // leads to one more request.
                shouldFurtherProcess = documentList.Count > 0;
                SyncLogManager.Info($"DocumentStorageMovement-> {lastMaxId}" + $" - Total-> {documentList.Count}");
                this._syncResult.Message
                     ?.AppendLine($"DocumentStorageMovement-> {lastMaxId}" + $" - Total-> {documentList.Count}");
                if (documentList.Count > 0)
                {
                    InsertObjects(documentList);
                }
            } while (shouldFurtherProcess);
            return this._syncResult;
        }
        /// <summary>
        /// QueryFirstOrDefault&lt;int&gt; yields 0 when the procedure returns no row, so an empty
        /// local table makes the first request ask from index 0. The int is widened to the long
        /// return type.
        /// </summary>
        public override long GetMaxValue()
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                return connection.QueryFirstOrDefault<int>("spGetLastDocumentStorageMovementIndex", commandType: CommandType.StoredProcedure);
            }
        }
        /// <summary>
        /// Documents are handled one at a time and in order: header, line items, then the success
        /// flag. Each step opens its own connection with no shared transaction, so an exception
        /// partway through leaves the rows already written and ends the batch. The log line is
        /// written once per document but reports the size of the whole batch.
        /// </summary>
        public override void InsertObjects(List<DocumentStorageMovement> documents)
        {
            foreach (var document in documents)
            {
                InsertDocumentHeader(document);
                InsertDocumentLineItems(document);
                UpdateDocument(document);
                SyncLogManager.Info($"DocumentStorageMovement-> {documents.Count} Documents Inserted");
                this._syncResult.Message
                           ?.AppendLine($"DocumentStorageMovement-> {documents.Count} Documents Inserted");
            }
        }
        public void InsertDocumentHeader(DocumentStorageMovement document)
        {
            SyncLogManager.Info("Inserting Document Headers");
            this._syncResult.Message
                ?.AppendLine("Inserting Document Headers");
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // Dapper binds each @name to the document property of the same name, so the header
                // keeps the IsSuccess value sent by the API until UpdateDocument sets it.
                connection.Execute(@"Insert into DocumentStorageMovement(DocumentStorageMovementGuid , DocumentStorageMovementId , DocumentDate , DocumentTime , DocumentRemarks , WarehouseId , WarehouseGuid , IsPosted , CreatedOnUtc , EnumDocumentStorageMovementType , IsSentToServer , ItemsCount , IsSuccess , BalanceQty , SyncId) 
                                                Values(@DocumentStorageMovementGuid , @DocumentStorageMovementId , @DocumentDate , @DocumentTime , @DocumentRemarks , @WarehouseId , @WarehouseGuid , @IsPosted , @CreatedOnUtc , @EnumDocumentStorageMovementType , @IsSentToServer , @ItemsCount , @IsSuccess , @BalanceQty , @SyncId)", document);
            }
        }
        public void InsertDocumentLineItems(DocumentStorageMovement document)
        {
            SyncLogManager.Info($"Inserting Document Line Items-> {document.DocumentStorageMovementLineItemList.Count} items" + $"Of -> {"DocumentStorageMovement"}");
            this._syncResult.Message
                ?.AppendLine($"Inserting Document Line Items-> {document.DocumentStorageMovementLineItemList.Count} items" + $"Of -> {"DocumentStorageMovement"}");
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // Passing the list makes Dapper run the insert once per line item; an empty list
                // inserts nothing.
                connection.Execute(@"Insert into DocumentStorageMovementLineItem(DocumentStorageMovementLineItemGuid , DocumentStorageMovementGuid , DetailId , ItemGuid , ItemId , CreatedOnUtc , Qty , IsSentToServer , SyncId) 
                                                Values(@DocumentStorageMovementLineItemGuid , @DocumentStorageMovementGuid , @DetailId , @ItemGuid , @ItemId , @CreatedOnUtc , @Qty , @IsSentToServer , @SyncId)", document.DocumentStorageMovementLineItemList);
            }
        }
        public void UpdateDocument(DocumentStorageMovement document)
        {
            // Validation runs after the rows are already inserted, so a rejected document leaves
            // its header and line items in the tables without the flag set to 1, and the throw
            // ends the run.
            if (!IsDocumentValidToUpdate(document))
            {
                throw new Exception("Document Invalid to Update because of Exceptions");
            }
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // Only the header row is flagged; the line items get no matching update.
                connection.Execute(@"Update DocumentStorageMovement set IsSuccess = 1 where DocumentStorageMovementGuid = @DocumentStorageMovementGuid",
                    new
                    {
                        DocumentStorageMovementGuid = document.DocumentStorageMovementGuid
                    });
            }
            // Reached only when validation passed, so each accepted document sets the run's result
            // back to success.
            this._syncResult.IsSuccess = true;
        }
        private bool IsDocumentValidToUpdate(DocumentStorageMovement document)
        {
            // ItemsCount must equal the number of line items whose GcRecord has no value. Example:
            // ItemsCount 3 with four line items, one of them having GcRecord set, counts 3 and
            // passes; four items with no GcRecord count 4 and fail.
            if (document.ItemsCount != document.DocumentStorageMovementLineItemList?.Count(w => !w.GcRecord.HasValue))
            {
                this._syncResult.IsSuccess = false;
                this._syncResult.Message
                    ?.AppendLine($"Document no-> {document.DocumentStorageMovementGuid} is not qualified to Update because of Exceptions");
                SyncLogManager.Error($"Document no-> {document.DocumentStorageMovementGuid} is not qualified to Update because of Exceptions");
                return false;
            }
            return true;
        }
    }
}
