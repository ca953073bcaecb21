/*
 * Restores return-to-supplier order documents, each a header with its line items, from the server
 * into the local database in batches keyed on GcRecord. Restore sets the service type and runs
 * GetAndInsertObjects, and it turns any exception into a failed _syncResult. Each pass reads the
 * local highest header GcRecord, requests documents for it, and passes a non-empty list to
 * InsertObjects, and an empty reply ends the loop. For each document InsertObjects writes the
 * header, then its line items, then calls UpdateDocument, which checks the line count against
 * ItemsCount and clears IsLiningUp. Each step opens its own connection with no shared transaction,
 * so a failure leaves the rows already written in place.
 */
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Enums;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.RestoreDatabaseServices.Abstracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model.Documents;

namespace Pill.POS.Sync.Logics.RestoreDatabaseServices.Documents
{
    public class RestoreDocumentReturnToSupplierOrder : BaseRestoreService<DocumentReturnToSupplierOrder>, IRestoreService, IRestoreDocumentInsertService<DocumentReturnToSupplierOrder>, IRestoreDocumentUpdate<DocumentReturnToSupplierOrder>
    {
        public RestoreDocumentReturnToSupplierOrder(string token) : base(token)
        {
        }

        /// <summary>
        /// Catches anything thrown below, including the count-mismatch exception from
        /// UpdateDocument, and returns _syncResult with IsSuccess false and the error text
        /// appended.
        /// </summary>
        public SyncResult Restore()
        {
            try
            {
                _syncResult.ServiceType = ServicesTypes.GetReturnToSupplierOrderByGuid;
                return GetAndInsertObjects();
            }
            catch (Exception exception)
            {
                _syncResult.IsSuccess = false;
                _syncResult.Message?.AppendLine("خطا در ترمیم : " + ExceptionHelper.GetErrorMessage(exception));
                SyncLogManager.Error("خطا در ترمیم : " + ExceptionHelper.GetErrorMessage(exception));
                return _syncResult;
            }
        }

        public override SyncResult GetAndInsertObjects()
        {
            bool continueChek;
            // Stops only when the server returns an empty list, so each pass relies on the
            // inserted headers raising the local maximum GcRecord sent in the next request.
            do
            {
                var maxId = GetMaxValue();

                var response =
                    GetObjectsFromApi($"/api/restore/GetReturnToSupplierOrderByGuidFormServer?gcRecord={maxId}");

                // The status code and body are appended and then thrown, so Restore's catch writes
                // a further error line after them.
                if (!response.IsSuccessStatusCode)
                {
                    _syncResult.IsSuccess = false;
                    _syncResult.Message?.AppendLine($"ترمیم GetReturnToSupplierOrderByGuidFormServer دایرکتوری با   {response.StatusCode}" + Environment.NewLine +
                                                                   response.Content.ReadAsStringAsync().Result);

                    throw new Exception($"ترمیم GetReturnToSupplierOrderByGuidFormServer دایرکتوری با   {response.StatusCode}" + Environment.NewLine +
                                        response.Content.ReadAsStringAsync().Result);
                }

                var documents = JsonConvert.DeserializeObject<List<DocumentReturnToSupplierOrder>>(response.Content.ReadAsStringAsync().Result);
                continueChek = documents.Count > 0;

                SyncLogManager.Info( $"ترمیم جدول GetReturnToSupplierOrderByGuidFormServer در" + $"  {maxId}  جداسازی شده است و تعدا {documents.Count} دارد " );
                _syncResult.Message?.AppendLine( $"ترمیم جدول GetReturnToSupplierOrderByGuidFormServer در" + $"  {maxId}  جداسازی شده است و تعدا {documents.Count} دارد " );

                if (documents.Count > 0)
                {
                    InsertObjects(documents);
                }
            }
            while (continueChek);

            return _syncResult;
        }

        public override long GetMaxValue()
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // Only the header table drives paging, so line-item GcRecord values play no part
                // in the next request. An empty table gives 0, which becomes the first query
                // value.
                return connection.QueryFirstOrDefault<int>(
                    "select top(1) GcRecord from DocumentReturnToSupplierOrder order by GcRecord desc");
            }
        }

        /// <summary>
        /// The order for each document matters: the header is written before its line items, and
        /// UpdateDocument runs last, so its count check happens only after both inserts. A failed
        /// check throws out of the loop, so the documents after it are not processed, while the
        /// failing document's header and items are already stored.
        /// </summary>
        public override void InsertObjects(List<DocumentReturnToSupplierOrder> documents)
        {
            foreach (var document in documents)
            {
                InsertDocumentHeader(document);

                InsertDocumentLineItems(document);

                UpdateDocument(document);

                // The count logged is the size of the whole batch, written once for each document.
                SyncLogManager.Info($"درج {documents.Count} رکورد  در جدول {ServicesTypes.GetReturnToSupplierOrderByGuid}");
                _syncResult.Message?.AppendLine($"درج {documents.Count} رکورد  در جدول {ServicesTypes.GetReturnToSupplierOrderByGuid}");
            }


        }

        /// <summary>
        /// Inserts the guid and GcRecord, the paging key, into the header row. All other columns take their table defaults.
        /// It is a plain insert, so restoring a guid that is already present hits whatever key
        /// constraint the table has.
        /// </summary>
        public void InsertDocumentHeader(DocumentReturnToSupplierOrder document)
        {
            SyncLogManager.Info($"شروع ورج هدر اسناد");
            _syncResult.Message?.AppendLine($"شروع ورج هدر اسناد");

            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                connection.Execute($"insert into DocumentReturnToSupplierOrder " +
                                       $"(DocumentReturnToSupplierOrderGuid, GcRecord) values(@DocumentReturnToSupplierOrderGuid, @GcRecord)",
                    document);
            }
        }

        public void InsertDocumentLineItems(DocumentReturnToSupplierOrder document)
        {
            // Reading Count here throws on a null line-item list before any item is written.
            SyncLogManager.Info($" {document.DocumentReturnToSupplierOrderLineItemList.Count} " + "شروع ورج  ردیف ها");
            _syncResult.Message?.AppendLine($" {document.DocumentReturnToSupplierOrderLineItemList.Count} " + "شروع ورج  ردیف ها");

            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // Dapper executes this insert once for each line item and binds that item's
                // properties to the 20 parameters. Each item's own
                // DocumentReturnToSupplierOrderGuid is what links it to the header inserted just
                // before.
                connection.Execute($"INSERT INTO [dbo].[DocumentReturnToSupplierOrderLineItem] " +
                                   "([DocumentReturnToSupplierOrderLineItemGuid] " +
                                   ",[DocumentReturnToSupplierOrderGuid] " +
                                   ",[CommodityGuid] " +
                                   ",[BatchNumberGuid] " +
                                   ",[UnitGuid] " +
                                   ",[ConvertCoefficient] " +
                                   ",[ConvertName] " +
                                   ",[PriceMode] " +
                                   ",[BillPrice] " +
                                   ",[IsReturn] " +
                                   ",[ReturnedBillQuantity] " +
                                   ",[ReturnedQuantity] " +
                                   ",[ReturnedQuantityInFirstUnit] " +
                                   ",[ReturnedCalculationMode] " +
                                   ",[IsReGoods] " +
                                   ",[ReGoodsBillQuantity] " +
                                   ",[ReGoodsQuantity] " +
                                   ",[ReGoodsQuantityInFirstUnit] " +
                                   ",[ReGoodsCalculationMode]," +
                                     "[GcRecord] )  " +
                                   "VALUES" +
                                   "(@DocumentReturnToSupplierOrderLineItemGuid" +
                                   ",@DocumentReturnToSupplierOrderGuid" +
                                   ",@CommodityGuid" +
                                   ",@BatchNumberGuid" +
                                   ",@UnitGuid" +
                                   ",@ConvertCoefficient" +
                                   ",@ConvertName" +
                                   ",@PriceMode" +
                                   ",@BillPrice" +
                                   ",@IsReturn" +
                                   ",@ReturnedBillQuantity" +
                                   ",@ReturnedQuantity" +
                                   ",@ReturnedQuantityInFirstUnit" +
                                   ",@ReturnedCalculationMode" +
                                   ",@IsReGoods" +
                                   ",@ReGoodsBillQuantity" +
                                   ",@ReGoodsQuantity" +
                                   ",@ReGoodsQuantityInFirstUnit" +
                                   ",@ReGoodsCalculationMode" +
                                   ",@GcRecord"+
                                   ")",
                    document.DocumentReturnToSupplierOrderLineItemList);
            }
        }

        /// <summary>
        /// Throws when the count check fails, after IsDocumentValidToUpdate has already set
        /// IsSuccess false and logged the mismatch, and Restore's catch then appends its own error
        /// line. On success it sets only IsLiningUp to 0 for this header and sets IsSuccess true,
        /// so the flag reflects the latest document handled.
        /// </summary>
        public void UpdateDocument(DocumentReturnToSupplierOrder document)
        {
            if (!IsDocumentValidToUpdate(document)) 
            {
                throw new Exception("تعداد ردیف های دریافت شده با تعداد ردیف های خود سند برابر نیست");
            }

            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                connection.Execute($"update DocumentReturnToSupplierOrder set IsLiningUp = 0 where DocumentReturnToSupplierOrderGuid = @DocumentReturnToSupplierOrderGuid",
                    new { document.DocumentReturnToSupplierOrderGuid });
            }

            _syncResult.IsSuccess = true;
        }

        /// <summary>
        /// Counts only the line items whose GcRecord has no value and compares that number with the
        /// header's ItemsCount. For example, ItemsCount 3 with four received items, one of them
        /// carrying a GcRecord, gives 3 == 3 and passes, while ItemsCount 4 with the same items
        /// fails. The ?. makes the count nullable, and a null count does not equal any ItemsCount
        /// that has a value.
        /// </summary>
        private bool IsDocumentValidToUpdate(DocumentReturnToSupplierOrder document)
        {
            var documentItemsCount = document.ItemsCount;
            var retrivedOrderItemCount = document.DocumentReturnToSupplierOrderLineItemList?.Count(w => !w.GcRecord.HasValue);

            if (! (documentItemsCount == retrivedOrderItemCount))
            {
                _syncResult.IsSuccess = false;
                _syncResult.Message?.AppendLine("تعداد ردیف های دریافت شده با تعداد ردیف های خود سند برابر نیست ");
                SyncLogManager.Error("تعداد ردیف های دریافت شده با تعداد ردیف های خود سند برابر نیست ");
                return false;
            }

            return true;
        }
    }
}
