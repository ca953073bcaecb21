/*
 * Synchronizes working-time records from the remote API into the local SQL Server database by
 * repeated paged pulls. Each iteration finds the highest locally stored row version, asks
 * WorkingTime/GetWorkingTimeForSync for up to 200 newer rows, and upserts them one by one.
 * Iteration stops when a request returns no rows. Any failure, from HTTP or SQL, propagates out of
 * InternalGet and is turned by Syncronize into IsSuccess false plus a logged message.
 */
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Services.Abstracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;

namespace Pill.POS.Sync.Logics.Services.Organization
{
    public class WorkingTimeService : BaseSyncService<Model.Organization.WorkingTime>
    {
        public WorkingTimeService(string token) : base(token)
        {

        }

        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = Enums.ServiceTypes.WorkingTime;

                // The exception path below is the only place a failure is recorded; InternalGet
                // itself never returns an unsuccessful result.
                return InternalGet();
            }
            catch (Exception ex)
            {
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine("Message: " + ExceptionHelper.GetErrorMessage(ex));
                SyncLogManager.Error("WorkingTime Message: " + ExceptionHelper.GetErrorMessage(ex));
                return syncResult;
            }
        }

        protected override SyncResult InternalGet()
        {
            bool hasMore;
            do
            {
                // The row version is fetched fresh each time, so the request depends on what the
                // previous iteration's upserts stored. If those upserts do not raise the stored
                // maximum, the same page is requested again.
                long rowVersion = GetMaxRowVersion();

                // Http Reuest 
                var httpResponseMessage = GetRequestToApi("WorkingTime/GetWorkingTimeForSync?rowVersion=" + rowVersion.ToString() + "&top=200");
                // Any non-2xx status aborts the whole pull, including pages not yet requested.
                if (!httpResponseMessage.IsSuccessStatusCode)
                {
                    string responseString = httpResponseMessage.Content.ReadAsStringAsync().Result;
                    syncResult.IsSuccess = false;
                    syncResult.Message?.AppendLine(string.Format("Error:{0}", httpResponseMessage.StatusCode) + " Message: " + responseString);
                    throw new Exception(string.Format("Error:{0}", httpResponseMessage.StatusCode) + " Message: " + responseString);
                }

                // Result
                List<Model.Organization.WorkingTime> WorkingTimes = JsonConvert.DeserializeObject<List<Model.Organization.WorkingTime>>(httpResponseMessage.Content.ReadAsStringAsync().Result);
                // True for any non-empty list, so a run pulling 250 rows makes three requests:
                // 200, 50, then an empty one.
                hasMore = WorkingTimes.Count > 0;

                SyncLogManager.Info(string.Format("RowVersion: {0} - Count: {1}", rowVersion, WorkingTimes.Count));
                syncResult.Message?.AppendLine(string.Format("RowVersion: {0} - Count: {1}", rowVersion, WorkingTimes.Count));

                // Sql Insert or Update
                if (WorkingTimes.Count > 0)
                {
                    InsertOrUpdateObjects(WorkingTimes);
                }

                // IsSuccess stays true only if every iteration reaches this line.
                syncResult.IsSuccess = true;
            } while (hasMore);

            return syncResult;
        }

        // Protected
        protected override long GetMaxRowVersion()
        {
            using (var sqlConnection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // If the procedure returns no row, the result is the default 0, which becomes the
                // starting rowVersion.
                return sqlConnection.QueryFirstOrDefault<long>("GetWorkingTimeMaxRowVersion", null, null, null, CommandType.StoredProcedure);
            }
        }

        protected override void InsertOrUpdateObjects(IEnumerable<Model.Organization.WorkingTime> objects)
        {
            SyncLogManager.Info($"Execute WorkingTimeService_InsertOrUpdate");
            syncResult.Message?.AppendLine($"Execute WorkingTimeService_InsertOrUpdate");

            using (var sqlConnection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                foreach (var WorkingTime in objects)
                {
                    // Rows are upserted one call at a time without a transaction, so a failure
                    // keeps whatever rows were already written.
                    sqlConnection.Execute("WorkingTime_InsertOrUpdate", WorkingTime);
                }
                SyncLogManager.Info($"Sync Item Count : {objects.ToList().Count()}");
                // The full page is appended to the message as JSON, in addition to the count
                // written to the log.
                syncResult.Message?.AppendLine(JsonConvert.SerializeObject(objects));
            }
        }
    }
}
