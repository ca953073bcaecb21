/*
 * Fetches product tax records from the remote API in batches, stores each one in the local
 * ProductScore table, and then clears a flag on related document rows. GetAndInsertObjects
 * repeats, using the last stored row version read by GetMaxValue, until the API returns an empty
 * list. For each record, InsertObjects runs InternalInsert and then UpdateDocumentIfSuccess, each
 * on its own connection, so the update runs only if the insert did not throw. Failures propagate
 * to Restore, which marks the shared _syncResult as failed.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model.Finance;
using Pill.POS.Sync.Logics.RestoreDatabaseServices.Abstracts;
using Pill.POS.Sync.Logics.Helpers;
using System.Data.SqlClient;

namespace Pill.POS.Sync.Logics.RestoreDatabaseServices.Finance
{
    public class RestoreProductScore : BaseRestoreService<ProductScore>, IRestoreService
    {
        
        public RestoreProductScore(string token) : base(token)
        {
        }

        public SyncResult Restore()
        {
            try
            {
                _syncResult.ServiceType = SyncStatics.ProductScoreService;
                return GetAndInsertObjects();
            }

            catch (Exception ex)
            {
                _syncResult.IsSuccess = false;
                _syncResult.Message?.AppendLine("Məhsullar (ƏDV) sinxronizasiyası zamanı xəta baş verdi: " +
                                                ExceptionHelper.GetErrorMessage(ex));
                SyncLogManager.Error("Məhsullar (ƏDV) sinxronizasiyası zamanı xəta baş verdi: " +
                                     ExceptionHelper.GetErrorMessage(ex));

                return _syncResult;
            }
        }

        public override SyncResult GetAndInsertObjects()
        {
            bool loop;
            do
            {
                // Read again after every inserted batch, so the next request is based on the rows
                // now stored locally.
                var maxRowVersion = GetMaxValue();
                var result = GetObjectsFromApi(string.Format(EndPoints.ProductScore, maxRowVersion));

                if (!result.IsSuccessStatusCode)
                {
                    _syncResult.IsSuccess = false;
                    _syncResult.Message?.AppendLine($@"Məhsuları (ƏDV) əldə edərkən xəta baş verdi: {result.StatusCode}" +
                                                    Environment.NewLine + result.Content.ReadAsStringAsync().Result);
                    
                    throw new Exception($@"Məhsuları (ƏDV) əldə edərkən xəta baş verdi: {result.StatusCode}" +
                                                    Environment.NewLine + result.Content.ReadAsStringAsync().Result);
                }

                // An empty list sets loop to false and skips InsertObjects, which ends the run.
                var data = JsonConvert.DeserializeObject<List<ProductScore>>(result.Content.ReadAsStringAsync().Result);
                loop = data.Count > 0;

                SyncLogManager.Info($@"Məhsullar (ƏDV) - Qəbul edilən nəticələrin sayı: {maxRowVersion}|{data.Count}");
                _syncResult.Message?.AppendLine($@"Məhsullar (ƏDV) - Qəbul edilən nəticələrin sayı: {maxRowVersion}|{data.Count}");
                if (data.Count > 0)
                {
                    InsertObjects(data);
                }
            } while (loop);

            return _syncResult;
        }

        public override long GetMaxValue()
        {
            using (var connection =
                new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // No command type is given, so the procedure name runs as a text batch; an empty
                // result gives 0.
                return connection.QueryFirstOrDefault<long>("GetLastCinchVersion_ProductScore");
            }
        }

        public override void InsertObjects(List<ProductScore> objects)
        {
            // There is no per-record catch, so an error from either statement goes straight to
            // Restore without naming the failing record. Records handled before it keep their
            // inserts and updates.
            foreach (var productScore in objects)
            {
                InternalInsert(productScore);
                UpdateDocumentIfSuccess(productScore);
                
                // This sits inside the loop and reports the batch size, so a batch of 3 records
                // writes the same count-of-3 line three times.
                SyncLogManager.Info($@"Məhsullar (ƏDV) {objects.Count} tapıldı və uğurla yeniləndi");
                _syncResult.Message?.AppendLine($@"Məhsullar (ƏDV) {objects.Count} tapıldı və uğurla yeniləndi");
            }
        }

        private void InternalInsert(ProductScore productScore)
        {
            using (var connection =
                new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // Only Id is generated by the server; this insert writes no Timestamp column.
                connection.Execute(@"
insert into [IntegrationClientSide].[dbo].ProductScore (
      Id
    , RowVersionValue
    , [ProductId]
    , TaxInPrice
    , TaxOutPrice
    , TaxPercent
)
values (
  newid()
  ,@RowVersionValue
  ,@ProductId
  ,@TaxInPrice
  ,@TaxOutPrice
  ,@TaxPercent)", productScore);
                } 
        }

        private void UpdateDocumentIfSuccess(ProductScore productScore)
        {
            using (var connection =
                new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // Sets isBroken to 0 on document rows whose broken column equals the record's
                // ProductId and whose serviceId and relatedServiceId are 9 and 1. Dapper binds
                // @ProductId from the record, and zero matching rows is not an error.
                connection.Execute("update document set isBroken = 0 " +
                                   " where broken = @ProductId and serviceId = 9 and relatedServiceId = 1",
                    productScore);
            }
        }
    }
}
