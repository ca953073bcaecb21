/*
 * Pulls assortment exclusion records from the API in batches and upserts them into the local
 * AssortmentExclusions table. Restore wraps GetAndInsertObjects, which reads the highest stored
 * RowVersionValue, asks the API for rows past it and merges each returned row by Id, then repeats.
 * Each merged row keeps its RowVersionValue, so every pass raises the stored maximum and the next
 * request starts after the last batch. An empty batch ends the loop. Any failure stops the run and
 * is reported through the shared _syncResult rather than thrown to the caller.
 */
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Captions;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model;
using Pill.POS.Sync.Logics.RestoreDatabaseServices.Abstracts;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Pill.POS.Sync.Logics.RestoreDatabaseServices.POS
{
    public class AssortmentExclusionRestoreService : BaseRestoreService<AssortmentExclusion>, IRestoreService
    {
        public AssortmentExclusionRestoreService(string token) : base(token)
        { }

        /// <summary>
        /// Errors from the loop are caught here, logged and written into the result with IsSuccess
        /// false, so callers get a result object rather than an exception.
        /// </summary>
        public SyncResult Restore()
        {
            try
            {
                _syncResult.ServiceType = "AssortmentExclusionRestoreService";
                return GetAndInsertObjects();
            }
            catch (Exception e)
            {
                _syncResult.IsSuccess = false;
                _syncResult.Message?.AppendLine("Hata : " + ExceptionHelper.GetErrorMessage(e));
                SyncLogManager.Error("Hata : " + ExceptionHelper.GetErrorMessage(e));
                return _syncResult;
            }
        }

        public override SyncResult GetAndInsertObjects()
        {
            bool hasItems;

            do
            {
                // The cursor is re-read from the database on every pass. For example, after rows
                // up to version 340 are merged, the next request asks for
                // sinceRowVersionNumber=340.
                var maxValue = GetMaxValue();
                var response = GetObjectsFromApi($"AssortmentExclusions/GetSinceRowVersion?sinceRowVersionNumber={maxValue}");
                if (!response.IsSuccessStatusCode)
                {
                    _syncResult.IsSuccess = false;
                    _syncResult.Message?.AppendLine($"API Hatası : {response.StatusCode} : Hata" + Environment.NewLine + response.Content.ReadAsStringAsync().Result);
                    // Throwing ends the loop. Restore catches it, so the failure reaches the
                    // caller only through the result.
                    throw new Exception($"API Hatası : {response.StatusCode} : Hata" + Environment.NewLine + response.Content.ReadAsStringAsync().Result);
                }

                var assortmentExclusions = JsonConvert.DeserializeObject<List<AssortmentExclusion>>(response.Content.ReadAsStringAsync().Result);
                hasItems = assortmentExclusions.Count > 0;
                SyncLogManager.Info($"AssortmentExclusion - Revizyon : {maxValue} | Kayıt Sayısı : {assortmentExclusions.Count}");
                _syncResult.Message?.AppendLine($"AssortmentExclusion - Revizyon : {maxValue} | Kayıt Sayısı : {assortmentExclusions.Count}");

                if (assortmentExclusions.Count > 0)
                {
                    InsertObjects(assortmentExclusions);
                }
            } while (hasItems);

            return _syncResult;
        }

        public override long GetMaxValue()
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // ISNULL turns an empty table into 0, so a first run requests everything from
                // version 0.
                return connection.QueryFirstOrDefault<long>("SELECT ISNULL(MAX(RowVersionValue),0) AS MaxRowVersion FROM AssortmentExclusions WITH (NOWAIT)");
            }
        }

        public override void InsertObjects(List<AssortmentExclusion> objects)
        {
            SyncLogManager.Info($"{SubConstant.AssortmentExclusion} entegrasyon işlemleri başladı..");
            _syncResult.Message?.AppendLine($"{SubConstant.AssortmentExclusion} entegrasyon işlemleri başladı..");
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                objects.ForEach(item =>
                {
                    try
                    {
                        // Each row is merged in its own statement on the shared connection. A row
                        // whose Id already exists is overwritten, otherwise it is inserted.
                        connection.Execute(@"MERGE [AssortmentExclusions] AS Target
		USING (SELECT @Id AS [Id], @ShopId AS [ShopId], @AssortmentId AS [AssortmentId], @ProductId AS [ProductId], @IsActive AS [IsActive], @RowVersionValue AS [RowVersionValue]) AS Source ON Target.Id = Source.Id
		WHEN MATCHED THEN UPDATE SET [ShopId] = Source.[ShopId],[AssortmentId] = Source.[AssortmentId],[ProductId] = Source.[ProductId],[IsActive] = Source.[IsActive],[RowVersionValue] = Source.[RowVersionValue]
		WHEN NOT MATCHED THEN INSERT ([Id],[ShopId],[AssortmentId],[ProductId],[IsActive],[RowVersionValue]) VALUES (Source.[Id],Source.[ShopId],Source.[AssortmentId],Source.[ProductId],Source.[IsActive],Source.[RowVersionValue]);", item);
                    }
                    catch (Exception ex)
                    {
                        // The first failing row aborts the remaining rows and the whole run. Rows
                        // merged before it stay in the table.
                        throw new Exception($"AssortmentExclusion integration exception {item.RowVersionValue} - {item.ShopSapCode}", ex);
                    }
                });
            }
        }
    }
}
