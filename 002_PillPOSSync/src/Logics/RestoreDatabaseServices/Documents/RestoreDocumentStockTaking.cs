/*
 * Copies stock-taking documents from the remote API into the local SQL database, repeating until
 * the API has nothing more to send. Restore calls GetAndInsertObjects, which reads the local
 * maximum GcRecord, requests the next batch with it, and inserts every document returned. Each
 * document is written as a header, then its line items, then checked so that the declared item
 * count matches its line items before XCode is cleared. Progress, errors and the success flag all
 * go into the inherited _syncResult. Each statement runs on a fresh connection outside any
 * transaction.
 */
namespace Pill.POS.Sync.Logics.RestoreDatabaseServices.Documents {
    using System;
    using System.Linq;
    using System.Net.Http;
    using System.Collections.Generic;
    using Newtonsoft.Json;
    using System.Data.SqlClient;
    using Dapper;
    using System.Runtime.CompilerServices;
    using Logics;
    using Logics.Managers;
    using Logics.Model.Documents;
    using Logics.Helpers;
    using Logics.Managers.Models;
    using Logics.RestoreDatabaseServices.Abstracts;

    public class RestoreDocumentStockTaking : BaseRestoreService<DocumentStockTaking>, IRestoreDocumentInsertService<DocumentStockTaking>, IRestoreDocumentUpdate<DocumentStockTaking>, IRestoreService {
       

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RestoreDocumentStockTaking(string token) : base(token) { }

        /// <summary>
        /// Turns any thrown exception into a returned result: IsSuccess is false, and the error
        /// text is in both the message and the log.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SyncResult Restore() {
            try {
                _syncResult.ServiceType = "Document StockTaking";
                return GetAndInsertObjects();
            } catch (Exception ex) {
                _syncResult.IsSuccess = false;
                _syncResult.Message?.AppendLine("An exception has occured: " + ExceptionHelper.GetErrorMessage(ex));
                SyncLogManager.Error("An exception has occured: " + ExceptionHelper.GetErrorMessage(ex));
                return _syncResult;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override SyncResult GetAndInsertObjects() {
            bool hasMoreData;

            do {
                // Taken from the local table at the start of every pass. The batch just inserted
                // therefore decides the next request; an empty table first asks with 0.
                var counter = GetMaxValue();
                var result = GetObjectsFromApi($"DocumentStockTakingGetMaxValue={counter}");
                // The failure flag and message are set before the throw, and Restore's catch then
                // adds the exception text a second time. Documents from earlier passes remain
                // inserted.
                if (!result.IsSuccessStatusCode) {
                    _syncResult.IsSuccess = false;
                    _syncResult.Message?.AppendLine(string.Format("Sync was not successful!, status code: {0}", result.StatusCode) + ", message: " + result.Content.ReadAsStringAsync().Result);
                    throw new Exception(string.Format("Sync was not successful!, status code: {0}", result.StatusCode) + ", message: " + result.Content.ReadAsStringAsync().Result);
                }

                var objects = JsonConvert.DeserializeObject<List<DocumentStockTaking>>(result.Content.ReadAsStringAsync().Result);
                // The loop continues until a response deserializes to an empty list.
                hasMoreData = objects.Count > 0;

                SyncLogManager.Info($"DocumentStockTakingGetMaxValues: {counter}" + $", number of Objects: {objects.Count}");
                _syncResult.Message?.AppendLine($"DocumentStockTakingGetMaxValues: {counter}" + $", number of Objects: {objects.Count}");
                if (objects.Count > 0) {
                    InsertObjects(objects);
                }
            }
            while (hasMoreData);

            return _syncResult;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void InsertObjects(List<DocumentStockTaking> documents) {

            // Documents are processed strictly in sequence. If one fails the count check, its rows
            // are already committed and no later document in this batch is touched.
            foreach (var document in documents) {
                InsertDocumentHeader(document);
                InsertDocumentLineItems(document);
                UpdateDocument(document);
                // Logs the size of the whole batch on each iteration, not how many documents are
                // done so far.
                SyncLogManager.Info($"{nameof(DocumentStockTaking)}  -> Number of {nameof(DocumentStockTaking)}/s downloaded: " + documents.Count);
                _syncResult.Message?.AppendLine($"{nameof(DocumentStockTaking)}  -> Number of {nameof(DocumentStockTaking)}/s downloaded: " + documents.Count);
            }
        }

        /// <summary>
        /// The highest GcRecord restored so far; QueryFirstOrDefault&lt;int&gt; yields 0 when the table is empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override long GetMaxValue() {
            using (SqlConnection conn = new SqlConnection(DatabaseConnectionManager.GetConnectionString())) {
                return conn.QueryFirstOrDefault<int>("select top(1) GcRecord from DocumentStockTaking order by GcRecord desc");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InsertDocumentHeader(DocumentStockTaking document) {
            SyncLogManager.Info($"Download Document StockTaking Header");
            _syncResult.Message?.AppendLine($"Download Document StockTaking Header");
            using (SqlConnection conn = new SqlConnection(DatabaseConnectionManager.GetConnectionString())) {
                // Properties of document fill the @ parameters by name. Unlike the
                // return-to-supplier header, there is no Amount column. XCode keeps its received
                // value until UpdateDocument clears it.
                conn.Execute(@"INSERT INTO [DocumentStockTaking]
                               ([DocumentStockTakingGuid]
                               ,[DocumentTypeGuid]
                               ,[XCode]
                               ,[DocumentStockTakingNote]
                               ,[ItemsCount]
                               ,[GcRecord],[DocumentStockTakingCode])
                         VALUES
                               (@DocumentStockTakingGuid
                               ,@DocumentTypeGuid
                               ,@XCode
                               ,@DocumentStockTakingNote
                               ,@ItemsCount
                               ,@GcRecord
                               ,@DocumentStockTakingCode)", document);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InsertDocumentLineItems(DocumentStockTaking document) {
            // A null line-item list throws here, leaving only the header written.
            SyncLogManager.Info($"Download {document.DocumentStockTakingLineItemList.Count} Document StockTaking LineItem." + $"  Document-> {nameof(DocumentStockTaking)}");
            _syncResult.Message?.AppendLine($"Download {document.DocumentStockTakingLineItemList.Count} Document StockTaking LineItem." + $"  Document-> {nameof(DocumentStockTaking)}");
            using (SqlConnection conn = new SqlConnection(DatabaseConnectionManager.GetConnectionString())) {
                // Dapper executes this INSERT once for each list element, including items that
                // have a GcRecord.
                conn.Execute(@"INSERT INTO [DocumentStockTakingLineItem]
                                    ([DocumentStockTakingLineItemGuid]
                                   ,[DocumentStockTakingGuid]
                                   ,[DocumentStockTakingLineItemType]
                                   ,[ProductGuid]
                                   ,[ProductName]
                                   ,[UnitGuid]
                                   ,[StockGuid]
                                   ,[Quantity]
                                   ,[ProductPurchasePrice]
                                   ,[ExportedPrintCount]
                                   ,[GcRecord])
                             VALUES
                                   (@DocumentStockTakingLineItemGuid
                                   ,@DocumentStockTakingGuid
                                   ,@DocumentStockTakingLineItemType
                                   ,@ProductGuid
                                   ,@ProductName
                                   ,@UnitGuid
                                   ,@StockGuid
                                   ,@Quantity
                                   ,@ProductPurchasePrice
                                   ,@ExportedPrintCount
                                   ,@GcRecord)", document.DocumentStockTakingLineItemList);

            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateDocument(DocumentStockTaking document) {
            // A mismatch throws, which ends the whole restore run through Restore's catch.
            if (!IsDocumentValidToUpdate(document)) {
                throw new Exception($"A Document::DocumentStockTaking has not updated, did not match ItemsCount and LineItemsCount!");
            }

            using (SqlConnection conn = new SqlConnection(DatabaseConnectionManager.GetConnectionString())) {
                conn.Execute(@"UPDATE [DocumentStockTaking] SET XCode=NULL WHERE DocumentStockTakingGuid=@DocumentStockTakingGuid", new {
                    DocumentStockTakingGuid = document.DocumentStockTakingGuid
                });
            };
            // Set to true after each successfully checked document. It stays unchanged when no
            // document is fetched.
            _syncResult.IsSuccess = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsDocumentValidToUpdate(DocumentStockTaking document) {
            // Compares ItemsCount with the items whose GcRecord is null. For example, two
            // null-GcRecord items and ItemsCount 2 pass, while ItemsCount 3 fails and sets
            // IsSuccess to false before returning.
            if (document.ItemsCount != document.DocumentStockTakingLineItemList?.Count(w => w.GcRecord == null)) {
                _syncResult.IsSuccess = false;
                _syncResult.Message?.AppendLine($"A Document::DocumentStockTaking has not updated, did not match ItemsCount and LineItemsCount!");
                SyncLogManager.Error($"A Document::DocumentStockTaking has not updated, did not match ItemsCount and LineItemsCount!");
                return false;
            }
            return true;
        }


    }
}
