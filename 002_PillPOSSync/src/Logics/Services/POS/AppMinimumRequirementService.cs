/*
 * Downloads minimum app-requirement records from the server in pages and writes them to the local
 * database. Syncronize labels the shared syncResult and runs InternalGet. InternalGet repeatedly
 * reads the highest locally stored row version, asks the API for newer rows and passes each
 * non-empty page to InsertOrUpdateObjects. Any failure, including the exception InternalGet throws
 * on a non-success HTTP status, is caught in Syncronize and returned as a failed result instead of
 * being rethrown.
 */
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model;
using Pill.POS.Sync.Logics.Services.Abstracts;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;

namespace Pill.POS.Sync.Logics.Services.POS
{
    public class AppMinimumRequirementService : BaseSyncService<AppMinimumRequirement>
    {
        public AppMinimumRequirementService(string token) : base(token) { }

        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                // The label is set before any work, so a failed result returned from the catch
                // block below still names this step.
                syncResult.ServiceType = "8.2 AppMinimumRequirement Update";

                return InternalGet();
            }
            catch (Exception ex)
            {
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine("HATA:" + ExceptionHelper.GetErrorMessage(ex));
                SyncLogManager.Error("HATA:" + ExceptionHelper.GetErrorMessage(ex));
                return syncResult;
            }
        }

        protected override SyncResult InternalGet()
        {
            bool hasData;

            do
            {
                SyncLogManager.Info("AppMinimumRequirement senkronizasyonu başladı");

                // The start point is read again from the database on every pass rather than kept
                // in memory, so the next page moves forward only when the stored procedure's
                // writes raise the value this function returns.
                var maxRowVersion = GetMaxRowVersion();
                // The server is asked for at most 1000 rows newer than maxRowVersion. The loop stops only
                // when a page comes back empty, so a full sync always ends with one extra empty
                // request.
                var response = GetRequestToApi("getappminimumrequirement?rowVersionValue=" + maxRowVersion.ToString() + "&count=1000");

                if (!response.IsSuccessStatusCode)
                {
                    // The body is read before throwing so the server's error text reaches both the
                    // result message and the exception, which Syncronize then catches and records
                    // again.
                    var content = response.Content.ReadAsStringAsync().Result;
                    syncResult.IsSuccess = false;
                    syncResult.Message?.AppendLine($"Sunucu yanıt vermedi ({response.StatusCode}).{Environment.NewLine}{content}");

                    throw new Exception($"Sunucu yanıt vermedi ({response.StatusCode}).{Environment.NewLine}{content}");
                }

                var objectResult = JsonConvert.DeserializeObject<List<AppMinimumRequirement>>(response.Content.ReadAsStringAsync().Result);
                hasData = objectResult.Count > 0;

                SyncLogManager.Info($"Verilen maxversion:{maxRowVersion} - {objectResult.Count} kayit getirildi...");

                syncResult.Message?.AppendLine($"Verilen maxversion:{maxRowVersion} - {objectResult.Count} kayıt getirildi.");

                if (objectResult.Count > 0)
                    InsertOrUpdateObjects(objectResult);

                syncResult.IsSuccess = true;
            }
            while (hasData);

            return syncResult;
        }

        protected override long GetMaxRowVersion()
        {
            // Each call opens its own connection, and the value comes from the database-side
            // function keyed by the table name, not from the rows just fetched.
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
                return connection.QueryFirstOrDefault<long>("SELECT [dbo].[GetSyncTableMaxVersionValue]('AppMinimumRequirement')");
        }

        protected override void InsertOrUpdateObjects(IEnumerable<AppMinimumRequirement> objects)
        {
            SyncLogManager.Info("AppMinimumRequirement senkronizasyonu: Veritabanına kayıt başladı");
            syncResult.Message?.AppendLine("AppMinimumRequirement senkronizasyonu: Veritabanına kayıt başladı");
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                foreach (var item in objects)
                {
                    var query = "EXEC UpdateAppMinimumRequirement @ClientVersionValue, @ClientPreBetaVersionValue, @ClientBetaVersionValue, @IsOnUpdateMode, @IsOnlyAfterWorkingHours, @AppMinimumRequirementGuid, @RowVersionValue";
                    // Dapper binds each @ parameter to the item property of the same name, so the
                    // model's property names must match this list; rows go one call at a time with
                    // no transaction, so rows written before a failure stay written.
                    connection.Execute(query, item);
                }

                SyncLogManager.Info($"AppMinimumRequirement senkronizasyonu: {objects.ToList().Count()} kayit eklendi...");
                // The whole batch is serialized into the result message, so the message grows with
                // every page fetched.
                syncResult.Message?.AppendLine(JsonConvert.SerializeObject(objects));
            }
        }
    }
}
