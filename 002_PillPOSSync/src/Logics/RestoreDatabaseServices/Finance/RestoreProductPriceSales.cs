/*
 * Downloads product sale-price records, together with their condition lists, from the remote API
 * in batches and writes them to local tables. GetAndInsertObjects loops: it asks the local
 * database for the last stored row version, requests newer records, and passes each non-empty
 * batch to InsertObjects. InsertObjects writes the records one by one through InternalExecute. The
 * loop ends on an empty batch. An HTTP error or a failed row is thrown, and Restore converts it
 * into a failed _syncResult and logs the message.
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
using System.Data;
using System.Linq;

namespace Pill.POS.Sync.Logics.RestoreDatabaseServices.Finance
{
    public class RestoreProductPriceSales : BaseRestoreService<ProductPriceSales>, IRestoreService
    {
        
        public RestoreProductPriceSales(string token) : base(token)
        {
        }

        /// <summary>
        /// Errors never leave this method; they become IsSuccess = false plus the error text, in
        /// the result and in the error log.
        /// </summary>
        public SyncResult Restore()
        {
            try
            {
                _syncResult.ServiceType = SyncStatics.ProductPriceSalesService;
                return GetAndInsertObjects();
            }

            catch (Exception ex)
            {
                _syncResult.IsSuccess = false;
                _syncResult.Message?.AppendLine("Məhsullar (satış qiymətləri) sinxronizasiyası zamanı xəta baş verdi: " +
                                                ExceptionHelper.GetErrorMessage(ex));
                SyncLogManager.Error("Məhsullar (satış qiymətləri) sinxronizasiyası zamanı xəta baş verdi: " +
                                     ExceptionHelper.GetErrorMessage(ex));

                return _syncResult;
            }
        }

        public override SyncResult GetAndInsertObjects()
        {
            bool loop;

            do
            {
                // Read on every pass, so the request that follows a batch starts from the state
                // left by that batch's inserts.
                var maxRowVersion = GetMaxValue();
                var result = GetObjectsFromApi(string.Format(EndPoints.ProductPriceSales, maxRowVersion));

                // On a non-success status the code and body are recorded and then thrown, so no
                // later batch is requested in this run.
                if (!result.IsSuccessStatusCode)
                {
                    _syncResult.IsSuccess = false;
                    _syncResult.Message?.AppendLine($@"Məhsuları (satış qiymətləri) əldə edərkən xəta baş verdi: {result.StatusCode}" +
                                                    Environment.NewLine + result.Content.ReadAsStringAsync().Result);
                    throw new Exception($@"Məhsuları (satış qiymətləri) əldə edərkən xəta baş verdi: {result.StatusCode}" +
                                                    Environment.NewLine + result.Content.ReadAsStringAsync().Result);
                }

                var data = JsonConvert.DeserializeObject<List<ProductPriceSales>>(result.Content.ReadAsStringAsync().Result);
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
                // This call declares CommandType.StoredProcedure and reads a long; when no row is
                // returned, the value is 0.
                return connection.QueryFirstOrDefault<long>("GetLastCinchVersion_ProductPriceSales",
                    commandType: CommandType.StoredProcedure);
            }
        }

        public override void InsertObjects(List<ProductPriceSales> objects)
        {
            SyncLogManager.Info("Məhsullar (satış qiymətləri) yenilənir...");
            _syncResult.Message?.AppendLine("Məhsullar (satış qiymətləri) yenilənir...");

            // Each record gets its own connection and statements. A failure stops the batch at
            // that record, and earlier records stay written. The rethrown message carries the
            // failing RowVersionValue but not the original error text.
            foreach (var productPriceSales in objects)
            {
                try
                {
                    InternalExecute(productPriceSales);
                }
                catch (Exception)
                {
                    throw new Exception($@"Məhsul (satış qiymətləri) alınarkən (RowVersion-u = '{productPriceSales.RowVersionValue}') xəta baş verdi");
                }
            }

            SyncLogManager.Info($@"{objects.ToList().Count()} məhsul (satış qiymətləri) uğurla yeniləndi");
            // The whole batch is serialized as JSON into the result message, so the message grows
            // with every batch received.
            _syncResult.Message?.AppendLine(JsonConvert.SerializeObject(objects));
        }

        private void InternalExecute(ProductPriceSales productPriceSales)
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // Id here is bound from the record (@Id) instead of being generated as in the
                // condition insert below, and Timestamp is set by getdate().
                connection.Execute(@"
insert into [IntegrationClientSide].[dbo].[ProductPriceSales] (
       Id
  , [RowVersionValue]
  , [CompanyId]
  , [CalcSalePriceFromAmount]
  , [CalcSalesPriceType]
  , [GroupId]
  , [MinSalePriceFromAmount]
  , [ProductDiscountValue]
  , [ProductId]
  , [ProductName]
  , [SalePriceFromAmount]
  , [SalesPrice]
  , [SalesPriceType]
      , Timestamp
)
values (
  @Id
  ,@RowVersionValue
  ,@CompanyId
  ,@CalcSalePriceFromAmount
  ,@CalcSalesPriceType
  ,@GroupId
  ,@MinSalePriceFromAmount
  ,@ProductDiscountValue
  ,@ProductId
  ,@ProductName
  ,@SalePriceFromAmount
  ,@SalesPrice
  ,@SalesPriceType
      , getdate()
)
", productPriceSales);

                // The null-conditional Count() gives null for a missing list, and null > 0 is
                // false, so both null and empty lists skip the condition insert. Otherwise Dapper
                // inserts one row per condition, each with a fresh newid() key.
                if (productPriceSales.ConditionList?.Count() > 0)
                {
                    // The table name is not database-qualified, so it resolves in the connection's
                    // default database, while the parent insert names IntegrationClientSide
                    // explicitly.
                    connection.Execute(@"
insert into ProductPriceSalesCondition (
      Id
  , ProductPriceSalesId
  , ConditionProductGroupId
  , ConditionProductId
  , [FromCount]
)
values (
  newid()
  ,@ProductPriceSalesId
  ,@ConditionProductGroupId
  ,@ConditionProductId
  ,@FromCount
)", productPriceSales.ConditionList);
                }

            }
        }
    }
}
