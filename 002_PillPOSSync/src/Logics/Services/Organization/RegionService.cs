/*
 * Mirrors the other organization pull services for regions: it fetches pages of up to 200 region
 * rows newer than the local maximum row version and upserts each one into SQL Server. InternalGet
 * repeats this until the API returns an empty list, and it reads the local maximum again before
 * every request so that each page follows the last. Errors from the API surface as exceptions,
 * which Syncronize catches and records on the shared syncResult.
 */
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model.Organization;
using Pill.POS.Sync.Logics.Services.Abstracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;

namespace Pill.POS.Sync.Logics.Services.Organization
{
    public class RegionService : BaseSyncService<Region>
    {
        public RegionService(string token) : base(token)
        {

        }

        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = Enums.ServiceTypes.Region;

                // The caller gets back the inherited syncResult either way, with IsSuccess showing
                // which path ran.
                return InternalGet();
            }
            catch (Exception ex)
            {
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine("Message: " + ExceptionHelper.GetErrorMessage(ex));
                SyncLogManager.Error("Region Message: " + ExceptionHelper.GetErrorMessage(ex));
                return syncResult;
            }
        }

        protected override SyncResult InternalGet()
        {
            bool hasMore;
            do
            {
                // Re-querying here is what moves paging forward. The next request starts after the
                // highest version now stored, for example after 300 once a page reaching 300 has
                // been upserted.
                long rowVersion = GetMaxRowVersion();

                // Http Reuest 
                var httpResponseMessage = GetRequestToApi("Region/GetRegionForSync?rowVersion=" + rowVersion.ToString() + "&top=200");
                if (!httpResponseMessage.IsSuccessStatusCode)
                {
                    string responseString = httpResponseMessage.Content.ReadAsStringAsync().Result;
                    syncResult.IsSuccess = false;
                    syncResult.Message?.AppendLine(string.Format("Error:{0}", httpResponseMessage.StatusCode) + " Message: " + responseString);
                    // The status and body go both into the message and into the exception, so the
                    // catch in Syncronize logs them again.
                    throw new Exception(string.Format("Error:{0}", httpResponseMessage.StatusCode) + " Message: " + responseString);
                }

                // Result
                List<Region> Regions = JsonConvert.DeserializeObject<List<Region>>(httpResponseMessage.Content.ReadAsStringAsync().Result);
                // The loop ends only on an empty list, not on a short page, so the last call of
                // every run returns no rows.
                hasMore = Regions.Count > 0;

                SyncLogManager.Info(string.Format("RowVersion: {0} - Count: {1}", rowVersion, Regions.Count));
                syncResult.Message?.AppendLine(string.Format("RowVersion: {0} - Count: {1}", rowVersion, Regions.Count));

                // Sql Insert or Update
                if (Regions.Count > 0)
                {
                    // The count check means an empty final page causes no database work.
                    InsertOrUpdateObjects(Regions);
                }

                syncResult.IsSuccess = true;
            } while (hasMore);

            return syncResult;
        }

        // Protected
        protected override long GetMaxRowVersion()
        {
            using (var sqlConnection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // QueryFirstOrDefault returns 0 if the procedure yields no row, so a first run
                // requests everything after version 0.
                return sqlConnection.QueryFirstOrDefault<long>("GetRegionMaxRowVersion", null, null, null, CommandType.StoredProcedure);
            }
        }

        protected override void InsertOrUpdateObjects(IEnumerable<Region> objects)
        {
            SyncLogManager.Info($"Execute RegionService_InsertOrUpdate");
            syncResult.Message?.AppendLine($"Execute RegionService_InsertOrUpdate");

            using (var sqlConnection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                foreach (var Region in objects)
                {
                    // Each region is written by its own procedure call, with Dapper mapping the
                    // object's properties to parameters.
                    sqlConnection.Execute("Region_InsertOrUpdate", Region);
                }
                // This enumerates objects a second time just to count the rows for the log.
                SyncLogManager.Info($"Sync Item Count : {objects.ToList().Count()}");
                syncResult.Message?.AppendLine(JsonConvert.SerializeObject(objects));
            }
        }
    }
}
