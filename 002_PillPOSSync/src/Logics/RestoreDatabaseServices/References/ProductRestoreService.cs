/*
 * Downloads product reference data from the API in batches and upserts it into the local Products
 * table. Restore wraps GetAndUpdateObjects, which pages through the API by row version and hands
 * each batch to UpdateObjects for a MERGE keyed on Id. The cursor lives in memory and starts at 0
 * on every call, so each run requests the full product list from the beginning, whatever is stored
 * locally. Failures are caught in Restore and reported only through _syncResult.
 */
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model.References;
using Pill.POS.Sync.Logics.RestoreDatabaseServices.Abstracts;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace Pill.POS.Sync.Logics.RestoreDatabaseServices.References
{
    public class ProductRestoreService : BaseRestoreService<Product>, IRestoreService
    {
        public ProductRestoreService(string token) : base(token)
        { }

        /// <summary>
        /// Any exception from paging or merging is logged and recorded with IsSuccess false, and
        /// the partly filled result is returned.
        /// </summary>
        public SyncResult Restore()
        {
            try
            {
                _syncResult.ServiceType = "ProductRestoreService";

                return GetAndUpdateObjects();
            }
            catch (Exception e)
            {
                _syncResult.IsSuccess = false;
                _syncResult.Message?.AppendLine("Hata : " + ExceptionHelper.GetErrorMessage(e));
                SyncLogManager.Error("Hata : " + ExceptionHelper.GetErrorMessage(e));
                return _syncResult;
            }
        }

        public override SyncResult GetAndUpdateObjects()
        {
            bool hasItems;
            // Starting at 0 means the first request of every run is sinceRowVersionNumber=0.
            long maxValue = 0;
            do
            {
                var response = GetObjectsFromApi($"Products/GetSinceRowVersion?sinceRowVersionNumber={maxValue}");
                if (!response.IsSuccessStatusCode)
                {
                    _syncResult.IsSuccess = false;
                    _syncResult.Message?.AppendLine($"HttpStatusCode : {response.StatusCode} : Hata" + Environment.NewLine + response.Content.ReadAsStringAsync().Result);
                    throw new Exception($"HttpStatusCode : {response.StatusCode} : Hata" + Environment.NewLine + response.Content.ReadAsStringAsync().Result);
                }
                var products = JsonConvert.DeserializeObject<List<Product>>(response.Content.ReadAsStringAsync().Result);
                hasItems = products.Count > 0;
                // An empty batch signals the end of the data and returns at once with the messages
                // gathered so far.
                if (!hasItems)
                {
                    return _syncResult;
                }
                // The next request starts at the highest version in this batch: a batch with
                // versions 15, 42 and 30 makes the next query use 42. Paging relies on the API
                // returning only rows with versions strictly above the given number, or the same
                // batch would come back again.
                maxValue = products.Max(s => s.RowVersionValue);

                if (products.Count > 0)
                {
                    UpdateObjects(products);
                }
            } while (hasItems);

            return _syncResult;
        }

        public override void UpdateObjects(List<Product> objects)
        {
            using var sqlConnection = new SqlConnection(DatabaseConnectionManager.GetConnectionString());
            // Dapper runs this MERGE once for each element of the list, matching on Id. Existing
            // products are overwritten field by field and new ones are inserted. There is no
            // per-row error handling, so a failing row throws out of the batch and ends the run.
            sqlConnection.Execute(@"MERGE [Products] AS Target
		USING (SELECT @Id AS [Id], @Number AS [Number], @_Description AS [_Description], @ProductLongDescription AS [ProductLongDescription], @ProductTypeId AS [ProductTypeId], @BrandId AS [BrandId], @ShoppingClassId AS [ShoppingClassId], @Vat AS [Vat], @SalesUnitId AS [SalesUnitId], @MinamumSaleUnitId AS [MinamumSaleUnitId], @PriceUnitId AS [PriceUnitId], @SalesUnitQuantity AS [SalesUnitQuantity], @MinamumSaleUnitQuantity AS [MinamumSaleUnitQuantity], @PriceUnitQuantity AS [PriceUnitQuantity], @ProductBarcode AS [ProductBarcode], @IsSerialNoUsed AS [IsSerialNoUsed], @IsActive AS [IsActive], @RowVersionValue AS [RowVersionValue]) AS Source ON Target.Id = Source.Id
		WHEN MATCHED THEN UPDATE SET [Number] = Source.[Number],[_Description] = Source.[_Description],[ProductLongDescription] = Source.[ProductLongDescription],[ProductTypeId] = Source.[ProductTypeId],[BrandId] = Source.[BrandId],[ShoppingClassId] = Source.[ShoppingClassId],[Vat] = Source.[Vat],[SalesUnitId] = Source.[SalesUnitId],[MinamumSaleUnitId] = Source.[MinamumSaleUnitId],[PriceUnitId] = Source.[PriceUnitId],[SalesUnitQuantity] = Source.[SalesUnitQuantity],[MinamumSaleUnitQuantity] = Source.[MinamumSaleUnitQuantity],[PriceUnitQuantity] = Source.[PriceUnitQuantity],[ProductBarcode] = Source.[ProductBarcode],[IsSerialNoUsed] = Source.[IsSerialNoUsed],[IsActive] = Source.[IsActive],[RowVersionValue] = Source.[RowVersionValue]
		WHEN NOT MATCHED THEN INSERT ([Id],[Number],[_Description],[ProductLongDescription],[ProductTypeId],[BrandId],[ShoppingClassId],[Vat],[SalesUnitId],[MinamumSaleUnitId],[PriceUnitId],[SalesUnitQuantity],[MinamumSaleUnitQuantity],[PriceUnitQuantity],[ProductBarcode],[IsSerialNoUsed],[IsActive],[RowVersionValue]) VALUES (Source.[Id],Source.[Number],Source.[_Description],Source.[ProductLongDescription],Source.[ProductTypeId],Source.[BrandId],Source.[ShoppingClassId],Source.[Vat],Source.[SalesUnitId],Source.[MinamumSaleUnitId],Source.[PriceUnitId],Source.[SalesUnitQuantity],Source.[MinamumSaleUnitQuantity],Source.[PriceUnitQuantity],Source.[ProductBarcode],Source.[IsSerialNoUsed],Source.[IsActive],Source.[RowVersionValue]);", objects);

            // The logged count is the batch size, not the number of rows actually changed.
            SyncLogManager.Info($"Product değerleri güncellendi..{objects.Count}");
            _syncResult.Message?.AppendLine($"Product değerleri güncellendi..{objects.Count}");
            sqlConnection.Close();
        }
    }
}
