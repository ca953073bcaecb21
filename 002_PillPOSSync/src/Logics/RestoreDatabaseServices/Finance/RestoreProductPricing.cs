/*
 * Synchronizes product pricing rules from the remote API into the local ProductPricing table,
 * batch by batch. GetAndInsertObjects reads the last stored row version, fetches records after it,
 * and sends each non-empty batch to InsertObjects. InsertObjects inserts the records one at a time
 * through InternalExecute, each on its own connection. An empty batch ends the loop. HTTP or
 * insert failures are thrown, and Restore records them on the shared _syncResult so they do not
 * escape.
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
using System.Linq;

namespace Pill.POS.Sync.Logics.RestoreDatabaseServices.Finance
{
    public class RestoreProductPricing : BaseRestoreService<ProductPricing>, IRestoreService
    {
        
        public RestoreProductPricing(string token) : base(token)
        {
        }

        /// <summary>
        /// Wraps the whole run: any exception is caught, the result is marked failed, and the error
        /// text is appended and logged before the same result object is returned.
        /// </summary>
        public SyncResult Restore()
        {
            try
            {
                _syncResult.ServiceType = SyncStatics.ProductPricingService;
                return GetAndInsertObjects();
            }

            catch (Exception ex)
            {
                _syncResult.IsSuccess = false;
                _syncResult.Message?.AppendLine("Məhsullar (qiymətləmə) sinxronizasiyası zamanı xəta baş verdi: " +
                                                ExceptionHelper.GetErrorMessage(ex));
                SyncLogManager.Error("Məhsullar (qiymətləmə) sinxronizasiyası zamanı xəta baş verdi: " +
                                     ExceptionHelper.GetErrorMessage(ex));

                return _syncResult;
            }
        }

        public override SyncResult GetAndInsertObjects()
        {
            bool loop;
            do
            {
                // Queried anew on every pass, after the previous batch's inserts, so each request
                // starts from the current local state.
                var maxRowVersion = GetMaxValue();
                var result = GetObjectsFromApi(string.Format(EndPoints.ProductPricing, maxRowVersion));

                if (!result.IsSuccessStatusCode)
                {
                    _syncResult.IsSuccess = false;
                    _syncResult.Message?.AppendLine($@"Məhsuları (Qiymətləmə) əldə edərkən xəta baş verdi : {result.StatusCode}" +
                                                    Environment.NewLine + result.Content.ReadAsStringAsync().Result);
                    
                    throw new Exception($@"Məhsuları (Qiymətləmə) əldə edərkən xəta baş verdi: {result.StatusCode}" +
                                                    Environment.NewLine + result.Content.ReadAsStringAsync().Result);
                }

                // An empty JSON array gives Count 0, which both skips the insert and ends the
                // loop.
                var data = JsonConvert.DeserializeObject<List<ProductPricing>>(result.Content.ReadAsStringAsync().Result);
                loop = data.Count > 0;

                SyncLogManager.Info("Gələn cavabdakı nəticələrin sayı: " + maxRowVersion + " | " + data.Count);
                _syncResult.Message?.AppendLine($@"Gələn cavabdakı nəticələrin sayı: {maxRowVersion} | {data.Count}");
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
                // No command type is given, so the name runs as a text batch. If nothing comes
                // back, the long default 0 is used as the starting version.
                return connection.QueryFirstOrDefault<long>("GetLastCinchVersion_ProductPricing");
            }
        }

        public override void InsertObjects(List<ProductPricing> objects)
        {
            SyncLogManager.Info("Məhsullar (qiymətləmə) yenilənir...");
            _syncResult.Message?.AppendLine("Məhsullar (qiymətləmə) yenilənir...");
            // Processing stops at the first failing record. The wrapping exception keeps its
            // RowVersionValue and appends the inner error text, and records inserted before it
            // remain.
            foreach (var productPricing in objects)
            {
                try
                {
                    InternalExecute(productPricing);
                }
                catch (Exception ex)
                {
                    throw new Exception($@"Məhsul (qiymətləmə) alınarkən (RowVersion-u = '{productPricing.RowVersionValue}') xəta baş verdi" + Environment.NewLine +
                        ExceptionHelper.GetErrorMessage(ex));
                }
            }

            SyncLogManager.Info($@"{objects.ToList().Count()} məhsullar (qiymətləmə) uğurla yeniləndi");
            // The full batch is appended as JSON to the result message after all records succeed.
            _syncResult.Message?.AppendLine(JsonConvert.SerializeObject(objects));
        }

        private void InternalExecute(ProductPricing productPricing)
        {
            using (var connection =
                new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // Id and Timestamp are filled by the server with newid() and getdate(); every
                // other column is bound by name from the record's properties.
                connection.Execute(@"
insert into [IntegrationClientSide].[dbo].[ProductPricing] (
      Id
  , [RowVersionValue]
  , [AddAmount]
  , [CompanyId]
  , [DifferenceAmount]
  , [FromAmount]
  , [ProductServiceType]
  , [PurchasesPrice]
  , [PurchasesPriceType]
  , [SalesPrice]
  , [SalesPriceType]
  , [ToAmount]
      , Timestamp
)
values (
   newid()
   ,@RowVersionValue
   ,@AddAmount
   ,@CompanyId
   ,@DifferenceAmount
   ,@FromAmount
   ,@ProductServiceType
   ,@PurchasesPrice
   ,@PurchasesPriceType
   ,@SalesPrice
   ,@SalesPriceType
   ,@ToAmount
       , getdate()
)

", productPricing);
            }
        }
    }
}
