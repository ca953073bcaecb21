/*
 * Copies batch operations from the API into the local BatchOperation table in pages. Each page is
 * requested with the highest RowVersionValue already stored locally. The page is inserted, which
 * raises that maximum for the next request. Paging stops when a page comes back empty. Restore is
 * the entry point: it tags the shared SyncResult with the service type and turns any exception
 * into a failed result instead of letting it escape.
 */
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model;
using Pill.POS.Sync.Logics.RestoreDatabaseServices.Abstracts;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;

namespace Pill.POS.Sync.Logics.RestoreDatabaseServices.Batch
{
    public class BatchOperationRestoreService : BaseRestoreService<BatchOperation>, IRestoreService
    {
        public BatchOperationRestoreService(string token)
            : base(token)
        {
        }
        /// <summary>
        /// Returns the same _syncResult in both paths. On success it carries the progress messages
        /// from GetAndInsertObjects; on error IsSuccess is false and the exception detail is added.
        /// </summary>
        public SyncResult Restore()
        {
            try
            {
                _syncResult.ServiceType = Helpers.ServiceTypeHelper.GetServiceType<BatchOperationRestoreService>();
                return GetAndInsertObjects();
            }
            catch (Exception e)
            {
                _syncResult.IsSuccess = false;
                // Message?. skips the append when Message is null, so the detail then reaches only
                // the log on the next line.
                _syncResult.Message?.AppendLine("[HATA] Hata Detayı" + ExceptionHelper.GetErrorMessage(e));
                SyncLogManager.Error("[HATA] Hata Detayı" + ExceptionHelper.GetErrorMessage(e));
                return _syncResult;
            }
        }
        /// <summary>
        /// Trace: the local maximum is 0, so 0 is requested. Rows with RowVersionValue 5, 7 and 9
        /// come back and are inserted. The next pass reads 9 and requests it, gets an empty list,
        /// and the loop ends.
        /// </summary>
        public override SyncResult GetAndInsertObjects()
        {
            bool hasItem;

            do
            {
                // Re-read on every pass, so the request always reflects the rows inserted in the
                // previous pass.
                var maxValue = GetMaxValue();
                var response = GetObjectsFromApi(string.Format("Apikasyon/GetBatchOperation?batchOperationGuid={0}", maxValue));

                // A failed status marks the result as failed and throws. Restore's catch then adds
                // the exception text to the message a second time and logs it.
                if (!response.IsSuccessStatusCode)
                {
                    _syncResult.IsSuccess = false;
                    _syncResult.Message?.AppendLine(string.Format("[HATA] Url'dan reçete Gönderme İşlemi Başarısız Oldu. HTTP Status : {0}", response.StatusCode) + " " + response.Content.ReadAsStringAsync().Result);
                    throw new Exception(string.Format("[HATA] Url'dan reçete Gönderme İşlemi Başarısız Oldu. HTTP Status : {0}", response.StatusCode) + " " + response.Content.ReadAsStringAsync().Result);
                }

                var objectList = JsonConvert.DeserializeObject<List<BatchOperation>>(response.Content.ReadAsStringAsync().Result);
                // An empty page is the only exit from the loop.
                hasItem = objectList.Count > 0;

                SyncLogManager.Info(string.Format("[FATURA - FİŞ] Bu Version Numaradan sonra kayıt var mı : {0} Kayıt Sayısı : {1}", maxValue, objectList.Count));
                _syncResult.Message?.AppendLine(
                    string.Format("[FATURA - FİŞ] Bu Version Numaradan sonra kayıt var mı : {0} Kayıt Sayısı : {1}",
                        maxValue, objectList.Count));

                if (hasItem)
                {
                    // Called only for a non-empty page, so the insert log lines never report zero
                    // rows.
                    InsertObjects(objectList);
                }
            } while (hasItem);
            return _syncResult;
        }
        /// <summary>
        /// ISNULL makes an empty table yield 0 instead of NULL, so the first request starts from 0.
        /// </summary>
        public override long GetMaxValue()
        {
            using (var db = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                return db.QueryFirstOrDefault<long>("SELECT ISNULL(MAX(RowVersionValue),0) FROM BatchOperation");
            }
        }
        /// <summary>
        /// Opens a new connection for each page.
        /// </summary>
        public override void InsertObjects(List<BatchOperation> objects)
        {
            SyncLogManager.Info("[BatchOperation] Yeni veri bulundu ve eklendi ;");
            _syncResult.Message?.AppendLine("[BatchOperation] Yeni veri bulundu ve eklendi ;");
            using (var db = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // Parameters are bound by matching property names of BatchOperation.
                const string sqlString = @"INSERT INTO BatchOperation(BatchOperationGuid,QuantityIn,QuantityOut,ProductBatchGuid,ProductBatchCode,ShopSapCode,AddDateTime,ActivateDateTime,
                                          DocumentId,DocumentType,IsActive,PosStoreGuid,UnitNumerator,UnitDenominator,ProductUnitInfoGuid,RowVersionValue,GCRecord)
                                          VALUES(@BatchOperationGuid,@QuantityIn,@QuantityOut,@ProductBatchGuid,@ProductBatchCode,@ShopSapCode,@AddDateTime,@ActivateDateTime,
                                          @DocumentId,@DocumentType,@IsActive,@PosStoreGuid,@UnitNumerator,@UnitDenominator,@ProductUnitInfoGuid,@RowVersionValue,@GCRecord)";
                // Given a list, Dapper runs the statement once per element. No transaction is
                // opened here, so if a later row fails, the rows before it stay inserted.
                db.Execute(sqlString, objects);
                _syncResult.Message?.AppendLine($"[BatchOperation] {objects.Count} adet Kayıt Bulundu ve Eklendi ;");
                SyncLogManager.Info($"[BatchOperation] {objects.Count} adet Kayıt Bulundu ve Eklendi ;");
            }
        }
    }
}
