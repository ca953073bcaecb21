/*
 * Copies return-to-supplier documents from the remote API into the local SQL database, one batch
 * per pass. Restore wraps GetAndInsertObjects, which repeats a cycle until the API returns an
 * empty list: read the highest local GcRecord, send it as the request parameter, then insert the
 * batch. Each document goes through a header insert, a line-item insert, and a count check that
 * clears XCode. All methods share the inherited _syncResult, which collects messages and the
 * success flag. Every statement opens its own connection, and no transaction covers more than one
 * statement.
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

    public class RestoreDocumentReturnToSupplier : BaseRestoreService<DocumentReturnToSupplier>, IRestoreService, IRestoreDocumentInsertService<DocumentReturnToSupplier>, IRestoreDocumentUpdate<DocumentReturnToSupplier> {

        /// <summary>
        /// The token goes to the base class unchanged; this class does not read it again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RestoreDocumentReturnToSupplier(string token) : base(token) { }

        /// <summary>
        /// No exception escapes this method. A failure in fetching, inserting or the count check
        /// sets IsSuccess to false, adds the error text to the result message and the log, and
        /// returns the same _syncResult.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SyncResult Restore() {
            try {
                _syncResult.ServiceType = "Document Return To Supplier";
                return GetAndInsertObjects();
            }
            catch (Exception ex) {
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
                // Read again on every pass from the table just written, so each request carries
                // the new highest GcRecord. For example, an empty table sends 0; if that batch's
                // highest GcRecord was 7, the next request sends 7.
                var counter = GetMaxValue();
                var result = GetObjectsFromApi($"DocumentReturnToSupplierGetMaxValue={counter}");
                // A non-success status marks the failure and throws, so Restore returns without
                // another pass. Batches inserted in earlier passes stay in the database.
                if(!result.IsSuccessStatusCode) {
                    _syncResult.IsSuccess = false;
                    _syncResult.Message?.AppendLine(string.Format("Sync was not successful!, status code: {0}", result.StatusCode) + ", message: " + result.Content.ReadAsStringAsync().Result);
                    throw new Exception(string.Format("Sync was not successful!, status code: {0}", result.StatusCode) + ", message: " + result.Content.ReadAsStringAsync().Result);
                }

                var objects = JsonConvert.DeserializeObject<List<DocumentReturnToSupplier>>(result.Content.ReadAsStringAsync().Result);
                // An empty list is the only condition that ends the loop.
                hasMoreData = objects.Count > 0;

                SyncLogManager.Info($"DocumentReturnToSupplierGetMaxValue: {counter}" + $", number of Objects: {objects.Count}");
                _syncResult.Message?.AppendLine($"DocumentReturnToSupplierGetMaxValue: {counter}" + $", number of Objects: {objects.Count}");
                if(objects.Count > 0) {
                    InsertObjects(objects);
                }
            }
            while(hasMoreData);

            return _syncResult;
        }

        /// <summary>
        /// The counter is the highest GcRecord restored so far, read as int by QueryFirstOrDefault,
        /// so it is 0 when the table is empty, and it widens to long on return.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override long GetMaxValue() {
            using(SqlConnection conn = new SqlConnection(DatabaseConnectionManager.GetConnectionString())) {
                return conn.QueryFirstOrDefault<int>("select top(1) GcRecord from DocumentReturnToSupplier order by GcRecord desc");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void InsertObjects(List<DocumentReturnToSupplier> documents) {

            // Each document is inserted and checked before the next one starts. A failed check
            // throws out of the loop. That document's header and line items are already written,
            // and the rest of the batch is skipped.
            foreach(var document in documents) {
                InsertDocumentHeader(document);
                InsertDocumentLineItems(document);
                UpdateDocument(document);
                // documents.Count is the batch size, not a position, so a batch of three logs this
                // same line with 3, three times.
                SyncLogManager.Info($"{nameof(DocumentReturnToSupplier)}  -> Number of {nameof(DocumentReturnToSupplier)}/s downloaded: " + documents.Count);
                _syncResult.Message?.AppendLine($"{nameof(DocumentReturnToSupplier)}  -> Number of {nameof(DocumentReturnToSupplier)}/s downloaded: " + documents.Count);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InsertDocumentHeader(DocumentReturnToSupplier document) {
            SyncLogManager.Info("Download Document Return To Supplier Header");
            _syncResult.Message?.AppendLine("Download Document Return To Supplier Header");
            using(SqlConnection conn = new SqlConnection(DatabaseConnectionManager.GetConnectionString())) {
                // Dapper binds each @name to the property of the same name on document. XCode is
                // stored as received; only UpdateDocument clears it, and only after the count
                // check passes.
                conn.Execute(@"INSERT INTO [DocumentReturnToSupplier]
                               ([DocumentReturnToSupplierGuid]
                               ,[DocumentTypeGuid]
                               ,[XCode]
                               ,[DocumentReturnToSupplierNote]
                               ,[ItemsCount]
                               ,[Amount]			   
                               ,[GcRecord],[DocumentReturnToSupplierCode])
                         VALUES
                               (@DocumentReturnToSupplierGuid
                               ,@DocumentTypeGuid
                               ,@XCode
                               ,@DocumentReturnToSupplierNote
                               ,@ItemsCount
                               ,@Amount
                               ,@GcRecord
                               ,@DocumentReturnToSupplierCode)", document);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void InsertDocumentLineItems(DocumentReturnToSupplier document) {
            // Count is read before the insert, so a null line-item list throws here, after the
            // header has been written.
            SyncLogManager.Info($"Download {document.DocumentReturnToSupplierLineItemList.Count} Document Return To Supplier LineItem." + $"  Document-> {nameof(DocumentReturnToSupplier)}");
            _syncResult.Message?.AppendLine($"Download {document.DocumentReturnToSupplierLineItemList.Count} Document Return To Supplier LineItem." + $"  Document-> {nameof(DocumentReturnToSupplier)}");
            using(SqlConnection conn = new SqlConnection(DatabaseConnectionManager.GetConnectionString())) {
                // Passing a list makes Dapper run the INSERT once per element, so an empty list
                // inserts nothing. Items that carry a GcRecord are stored too, although the count
                // check ignores them.
                conn.Execute(@"INSERT INTO [DocumentReturnToSupplierLineItem] 
                                            ([DocumentReturnToSupplierLineItemGuid]     
                                           ,[DocumentReturnToSupplierGuid] 
                                           ,[DocumentReturnToSupplierLineItemType]
                                           ,[ProductGuid] 
                                           ,[ProductName] 
                                           ,[UnitGuid] 
                                           ,[StockGuid]
                                           ,[Quantity]     
                                           ,[ProductPurchasePrice]
                                           ,[ExportedPrintCount]    
                                           ,[GcRecord])
                                     VALUES (

                                             @DocumentReturnToSupplierLineItemGuid     
                                           ,@DocumentReturnToSupplierGuid
                                           ,@DocumentReturnToSupplierLineItemType
                                           ,@ProductGuid 
                                           ,@ProductName 
                                           ,@UnitGuid 
                                           ,@StockGuid 
                                           ,@Quantity     
                                           ,@ProductPurchasePrice
                                           ,@ExportedPrintCount    
                                           ,@GcRecord)", document.DocumentReturnToSupplierLineItemList);

            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateDocument(DocumentReturnToSupplier document) {
            // The check runs after both inserts, so on a mismatch the header stays in the table
            // with its XCode still set.
            if(!IsDocumentValidToUpdate(document)) {
                throw new Exception($"A Document::DocumentReturnToSupplier has not updated, did not match ItemsCount and LineItemsCount!");
            }

            using(SqlConnection conn = new SqlConnection(DatabaseConnectionManager.GetConnectionString())) {
                conn.Execute(@"UPDATE [DocumentReturnToSupplier] SET XCode=NULL WHERE DocumentReturnToSupplierGuid=@DocumentReturnToSupplierGuid", new {
                    DocumentReturnToSupplierGuid = document.DocumentReturnToSupplierGuid
                });
            };
            // This is the only place in this class that sets IsSuccess to true. It is set again
            // after every document, so a run that fetches nothing leaves the flag as it was.
            _syncResult.IsSuccess = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsDocumentValidToUpdate(DocumentReturnToSupplier document) {
            // Only items whose GcRecord is null are counted. For example, ItemsCount 3 with four
            // items, one carrying a GcRecord, counts 3 and passes. A null list gives null, which
            // fails unless ItemsCount is null too.
            if(document.ItemsCount != document.DocumentReturnToSupplierLineItemList?.Count(w => w.GcRecord == null)) {
                _syncResult.IsSuccess = false;
                _syncResult.Message?.AppendLine($"A Document::DocumentReturnToSupplier has not updated, did not match ItemsCount and LineItemsCount!");
                SyncLogManager.Error($"A Document::DocumentReturnToSupplier has not updated, did not match ItemsCount and LineItemsCount!");
                return false;
            }
            return true;
        }
    }
}
