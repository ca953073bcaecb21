/*
 * Pulls official detail rows from the remote API in pages of at most 200 and upserts them into the
 * local SQL Server database. On each pass the code asks the local database for the highest stored
 * row version, requests rows after it, and writes the page through OfficialDetail_InsertOrUpdate.
 * The loop stops at the first empty page. A non-success response throws, and Syncronize turns that
 * exception into a failed syncResult instead of letting it escape.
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
    public class OfficialDetailService : BaseSyncService<OfficialDetail>
    {
        public OfficialDetailService(string token) : base(token)
        {

        }

        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = Enums.ServiceTypes.OfficialDetail;

                // On success InternalGet hands back the same inherited syncResult, marked
                // successful by its last pass.
                return InternalGet();
            }
            catch (Exception ex)
            {
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine("Message: " + ExceptionHelper.GetErrorMessage(ex));
                SyncLogManager.Error("OfficialDetail Message: " + ExceptionHelper.GetErrorMessage(ex));
                return syncResult;
            }
        }

        protected override SyncResult InternalGet()
        {
            bool hasMore;
            do
            {
                // The cursor is read again on every pass, so it advances only when the previous
                // page's upserts raise the value this procedure returns. For example, a stored
                // maximum of 500 followed by a page whose rows reach 700 makes the next request
                // use rowVersion=700.
                long rowVersion = GetMaxRowVersion();

                // Http Reuest 
                var httpResponseMessage = GetRequestToApi("OfficialDetail/GetOfficialDetailForSync?rowVersion=" + rowVersion.ToString() + "&top=200");
                if (!httpResponseMessage.IsSuccessStatusCode)
                {
                    string responseString = httpResponseMessage.Content.ReadAsStringAsync().Result;
                    syncResult.IsSuccess = false;
                    syncResult.Message?.AppendLine(string.Format("Error:{0}", httpResponseMessage.StatusCode) + " Message: " + responseString);
                    // Throwing leaves the loop mid-run; pages already upserted stay in the
                    // database.
                    throw new Exception(string.Format("Error:{0}", httpResponseMessage.StatusCode) + " Message: " + responseString);
                }

                // Result
                List<OfficialDetail> OfficialDetails = JsonConvert.DeserializeObject<List<OfficialDetail>>(httpResponseMessage.Content.ReadAsStringAsync().Result);
                // Any non-empty page, even one shorter than 200, triggers one more request, so a
                // finished sync always ends with an empty response.
                hasMore = OfficialDetails.Count > 0;

                SyncLogManager.Info(string.Format("RowVersion: {0} - Count: {1}", rowVersion, OfficialDetails.Count));
                syncResult.Message?.AppendLine(string.Format("RowVersion: {0} - Count: {1}", rowVersion, OfficialDetails.Count));

                // Sql Insert or Update
                if (OfficialDetails.Count > 0)
                {
                    InsertOrUpdateObjects(OfficialDetails);
                }

                // This is set on every pass; a failing later pass flips it back through the throw
                // and the catch in Syncronize.
                syncResult.IsSuccess = true;
            } while (hasMore);

            return syncResult;
        }

        // Protected
        protected override long GetMaxRowVersion()
        {
            using (var sqlConnection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // When no row comes back Dapper yields the default long 0, so an empty table
                // starts the sync from rowVersion=0.
                return sqlConnection.QueryFirstOrDefault<long>("GetOfficialDetailMaxRowVersion", null, null, null, CommandType.StoredProcedure);
            }
        }

        protected override void InsertOrUpdateObjects(IEnumerable<OfficialDetail> objects)
        {
            SyncLogManager.Info($"Execute OfficialDetailService_InsertOrUpdate");
            syncResult.Message?.AppendLine($"Execute OfficialDetailService_InsertOrUpdate");

            using (var sqlConnection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                foreach (var OfficialDetail in objects)
                {
                    // There is one procedure call per row and no transaction, so a failure partway
                    // through leaves the earlier rows of the page written.
                    sqlConnection.Execute("OfficialDetail_InsertOrUpdate", OfficialDetail);
                }
                SyncLogManager.Info($"Sync Item Count : {objects.ToList().Count()}");
                // The whole page is serialized into the result message, so the message grows with
                // every page pulled.
                syncResult.Message?.AppendLine(JsonConvert.SerializeObject(objects));
            }
        }
    }
}
