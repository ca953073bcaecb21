/*
 * Pulls referent prices from the sync API into the local Referent_Price table; nothing is sent
 * back. Syncronize sets the group and service type on the inherited syncResult and runs
 * InternalGet. InternalGet asks the API for records newer than the highest local row_version,
 * stores each returned record, and repeats until an empty list comes back. Each record replaces
 * any existing row for the same store_id and item_id. Errors, including a non-success response,
 * are caught in Syncronize and reported through IsSuccess and Message.
 */
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model.Finance;
using Pill.POS.Sync.Logics.Services.Abstracts;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Pill.POS.Sync.Logics.Services.Finance
{
    public class ReferentPriceService : BaseDocumentSyncService<ReferentPrice>
    {
        public ReferentPriceService(string token) : base(token)
        {

        }

        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = "ReferentPrice";
                InternalGet();
                return syncResult;
            }
            catch (Exception ex)
            {
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine("Hata oluştu! " + ExceptionHelper.GetErrorMessage(ex));
                SyncLogManager.Error("Hata oluştu! " + ExceptionHelper.GetErrorMessage(ex));
                return syncResult;
            }
        }

        /// <summary>
        /// Progress relies on the stored row_version values. If the local maximum is 40 and the API
        /// returns rows up to 55, those rows are saved and the next request is made with 55.
        /// </summary>
        protected override SyncResult InternalGet()
        {
            bool hasDocument;
            do
            {
                var rowVersion = GetMaxRowVersion();
                syncResult.Message?.AppendLine("API'den ReferentPrice Çekiliyor...");
                SyncLogManager.Info($"API'den ReferentPrice Çekiliyor...");
                var apiResult = GetDocumentsFromApi($"api/sync/ReferentPrice/{rowVersion}");

                // A failed response throws before anything from this page is saved, while pages
                // stored in earlier passes remain.
                if (!apiResult.IsSuccessStatusCode)
                {
                    syncResult.IsSuccess = false;
                    syncResult.Message?.AppendLine($"API Service: ReferentPrice , Hatalı Response: {apiResult.StatusCode} API Service: ReferentPrice, Hatalı Response: {apiResult.StatusCode} {Environment.NewLine}" + apiResult.Content.ReadAsStringAsync().Result);
                    throw new Exception($"API Service: ReferentPrice , Hatalı Response: {apiResult.StatusCode} API Service: ReferentPrice, Hatalı Response: {apiResult.StatusCode} {Environment.NewLine}" + apiResult.Content.ReadAsStringAsync().Result);
                }

                var referentPricses = JsonConvert.DeserializeObject<List<ReferentPrice>>(apiResult.Content.ReadAsStringAsync().Result);
                hasDocument = referentPricses.Count > 0;
                SyncLogManager.Info($"API'den Ürünler Çekiliyor RowVersion {rowVersion} Data Count {referentPricses.Count}");

                syncResult.Message?.AppendLine($"API'den Ürünler Çekiliyor RowVersion {rowVersion} Data Count {referentPricses.Count}");
                if (referentPricses.Count > 0)
                {
                    InsertOrUpdateObjects(referentPricses);
                }
            } while (hasDocument);

            return syncResult;
        }

        /// <summary>
        /// An empty table yields 0 through ISNULL, so the first run starts from version 0.
        /// </summary>
        protected override long GetMaxRowVersion()
        {
            using (SqlConnection connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                return connection.QueryFirstOrDefault<long>("SELECT ISNULL(MAX(row_version),0) FROM Referent_Price");
            }
        }

        /// <summary>
        /// Records are saved one by one, each on a new connection. A failure partway through leaves
        /// the earlier records of the page stored.
        /// </summary>
        protected override void InsertOrUpdateObjects(IEnumerable<ReferentPrice> objects)
        {
            foreach (var referentPrice in objects)
            {
                InternalInsertOrUpdateDocumentHeader(referentPrice);
            }
        }

        protected override void InternalInsertOrUpdateDocumentHeader(ReferentPrice referentPrice)
        {
            using (SqlConnection connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // The delete and insert run in one transaction, and XACT_ABORT ON makes a runtime
                // error roll back both. That way a pair is never left deleted without its
                // replacement. Deleting first leaves only the row just received for that store_id
                // and item_id pair.
                var query = @"SET XACT_ABORT ON BEGIN TRAN DELETE dbo.Referent_Price WHERE store_id = @store_id AND item_id = @item_id INSERT INTO dbo.Referent_Price (store_id, item_id, price, start_date, 
                        end_date, is_passive, row_version) VALUES (@store_id, @item_id, @price, @start_date, @end_date, @is_passive, @row_version) COMMIT TRAN";

                connection.Execute(query, referentPrice);
                syncResult.Message?.AppendLine("Insert başarılı:");
                SyncLogManager.Info("API'den gelen ReferentPrice objeleri kaydediliyor");
            }
        }
    }
}
