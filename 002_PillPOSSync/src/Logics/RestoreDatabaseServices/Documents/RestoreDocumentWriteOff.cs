/*
 * Pulls write-off documents from the sync API in batches and writes them into the local SQL Server
 * database, following the same steps as the storage movement restore. GetAndInsertObjects keeps
 * reading the last local index from a stored procedure, requests the documents after it and
 * inserts each non-empty batch through InsertObjects. Each document becomes a header row with its
 * monetary totals stored as zero, then line item rows, then IsSuccess = 1 once its item count
 * matches. Progress and errors go to the inherited _syncResult, and Restore turns any exception
 * into a failed result.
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
    public class RestoreDocumentWriteOff : BaseRestoreService<DocumentWriteOff>, IRestoreDocumentInsertService<DocumentWriteOff>, IRestoreDocumentUpdate<DocumentWriteOff>, IRestoreService
    {
        public RestoreDocumentWriteOff(string token) : base(token) { }
        /// <summary>
        /// Entry point for a run. Exceptions from paging, inserting or validation are caught here
        /// and returned as a SyncResult with IsSuccess false and the error message appended.
        /// </summary>
        public SyncResult Restore()
        {
            try
            {
                this._syncResult.ServiceType = "DocumentWriteOff";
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
            // Paging repeats until the API answers with an empty list. The starting index is
            // re-read from the database before every request, so rows inserted in one pass decide
            // where the next request begins.
            do
            {
                var lastMaxId = GetMaxValue();
                var response = GetObjectsFromApi($"api/DocumentLoader/DocumentWriteOff/{lastMaxId}");
                // A failed status records the status code and response body, then throws to stop
                // paging; Restore turns the exception into the returned result.
                if (!response.IsSuccessStatusCode)
                {
                    this._syncResult.IsSuccess = false;
                    this._syncResult.Message
                        ?.AppendLine($"Error with {"DocumentWriteOff"}-> " + response.StatusCode + " : " + response.Content.ReadAsStringAsync().Result);
                    throw new Exception($"Error with {"DocumentWriteOff"}-> " + response.StatusCode + " : " + response.Content.ReadAsStringAsync().Result);
                }
                string responseContent = response.Content.ReadAsStringAsync().Result;
                var documentList = JsonConvert.DeserializeObject<List<DocumentWriteOff>>(responseContent);
                shouldFurtherProcess = documentList.Count > 0;
                SyncLogManager.Info($"DocumentWriteOff-> {lastMaxId}" + $" - Total-> {documentList.Count}");
                this._syncResult.Message
                     ?.AppendLine($"DocumentWriteOff-> {lastMaxId}" + $" - Total-> {documentList.Count}");
                if (documentList.Count > 0)
                {
                    InsertObjects(documentList);
                }
            } while (shouldFurtherProcess);
            return this._syncResult;
        }
        /// <summary>
        /// Returns 0 when the stored procedure yields no row, so the first request on an empty
        /// table starts at index 0.
        /// </summary>
        public override long GetMaxValue()
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                return connection.QueryFirstOrDefault<int>("spGetLastDocumentWriteOffIndex", commandType: CommandType.StoredProcedure);
            }
        }
        /// <summary>
        /// Each document goes through header insert, line item insert and flag update in that
        /// order, each on its own connection without a transaction. An exception from any step ends
        /// the batch with earlier rows kept. The logged count is the batch size, repeated once per
        /// document.
        /// </summary>
        public override void InsertObjects(List<DocumentWriteOff> documents)
        {
            foreach (var document in documents)
            {
                InsertDocumentHeader(document);
                InsertDocumentLineItems(document);
                UpdateDocument(document);
                SyncLogManager.Info($"DocumentWriteOff-> {documents.Count} Documents Inserted");
                this._syncResult.Message
                           ?.AppendLine($"DocumentWriteOff-> {documents.Count} Documents Inserted");
            }
        }
        public void InsertDocumentHeader(DocumentWriteOff document)
        {
            SyncLogManager.Info("Inserting Document Headers");
            this._syncResult.Message
                ?.AppendLine("Inserting Document Headers");
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // The four amount columns are written as literal 0 rather than taken from the
                // document; every other value is bound by Dapper from the document property of the
                // same name.
                connection.Execute(@"Insert into DocumentWriteOff(DocumentWriteOffGuid , DocumentWriteOffId , DocumentDate , DocumentTime , DocumentRemarks , WarehouseId , WarehouseGuid , TotalAmount , VatTotalAmount , GrandTotalAmount , RoundedGrandTotalAmount , IsPosted , CreatedOnUtc , ConfirmedOnUtc,  EnumDocumentWriteOffType , IsSentToServer , ItemsCount , IsSuccess , BalanceQty , SyncId , WeekNumber , WeekDayName) 
                                                Values(@DocumentWriteOffGuid , @DocumentWriteOffId , @DocumentDate , @DocumentTime , @DocumentRemarks , @WarehouseId , @WarehouseGuid , 0 , 0 , 0 , 0 , @IsPosted , @CreatedOnUtc , @ConfirmedOnUtc , @EnumDocumentWriteOffType , @IsSentToServer ,  @ItemsCount , @IsSuccess , @BalanceQty , @SyncId , @WeekNumber , @WeekDayName)", document);
            }
        }
        public void InsertDocumentLineItems(DocumentWriteOff document)
        {
            SyncLogManager.Info($"Inserting Document Line Items-> {document.DocumentWriteOffLineItemList.Count} items" + $"Of -> {"DocumentWriteOff"}");
            this._syncResult.Message
                ?.AppendLine($"Inserting Document Line Items-> {document.DocumentWriteOffLineItemList.Count} items" + $"Of -> {"DocumentWriteOff"}");
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // Dapper executes this insert once for each element of the line item list.
                connection.Execute(@"Insert into DocumentWriteOffLineItem(DocumentWriteOffLineItemGuid , DocumentWriteOffGuid , DetailId , ItemGuid , ItemId , CreatedOnUtc , Qty , IsSentToServer , SyncId) 
                                                Values(@DocumentWriteOffLineItemGuid , @DocumentWriteOffGuid , @DetailId , @ItemGuid , @ItemId , @CreatedOnUtc , @Qty , @IsSentToServer , @SyncId)", document.DocumentWriteOffLineItemList);
            }
        }
        public void UpdateDocument(DocumentWriteOff document)
        {
            // The check comes after both inserts, so a mismatched document stays in the tables
            // with IsSuccess as sent, and the thrown exception stops the rest of the run.
            if (!IsDocumentValidToUpdate(document))
            {
                throw new Exception("Document Invalid to Update because of Exceptions");
            }
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                connection.Execute(@"Update DocumentWriteOff set IsSuccess = 1 where DocumentWriteOffGuid = @DocumentWriteOffGuid",
                    new
                    {
                        DocumentWriteOffGuid = document.DocumentWriteOffGuid
                    });
            }
            // Set only after the flag update succeeds, so each accepted document marks the run
            // successful again.
            this._syncResult.IsSuccess = true;
        }
        private bool IsDocumentValidToUpdate(DocumentWriteOff document)
        {
            // Only line items without a GcRecord value count toward ItemsCount. Example:
            // ItemsCount 2 with three line items, one having GcRecord set, gives 2 == 2 and
            // passes. Unlike the storage movement check, Count is called directly on the list.
            if (document.ItemsCount != document.DocumentWriteOffLineItemList.Count(w => !w.GcRecord.HasValue))
            {
                this._syncResult.IsSuccess = false;
                this._syncResult.Message
                    ?.AppendLine($"Document no-> {document.DocumentWriteOffGuid} is not qualified to Update because of Exceptions");
                SyncLogManager.Error($"Document no-> {document.DocumentWriteOffGuid} is not qualified to Update because of Exceptions");
                return false;
            }
            return true;
        }
    }
}
