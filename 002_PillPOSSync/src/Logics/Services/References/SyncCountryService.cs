/*
 * Pulls country reference rows from a remote API in batches and writes them into the local SQL
 * Server database. Syncronize records the group and service type on the inherited syncResult, then
 * runs InternalGet. InternalGet repeatedly reads the local maximum row version through
 * GetMaxRowVersion, sends it in the API request and hands any returned rows to
 * InsertOrUpdateObjects. All three methods append progress to the same syncResult, and the loop
 * stops once a request returns an empty list.
 */
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace Pill.POS.Sync.Logics.Services.References
{
    public class SyncCountryService : Abstracts.BaseSyncService<Model.References.Country>
    {
        public SyncCountryService(string token) : base(token)
        {
        }

        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = 24926.EncodeTo64();

                return InternalGet();
            }
            catch (Exception ex)
            {
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine($@"{24966.EncodeTo64()}{ExceptionHelper.GetErrorMessage(ex)}");
                SyncLogManager.Error($@"{25078.EncodeTo64()}{ExceptionHelper.GetErrorMessage(ex)}");

                return syncResult;
            }
        }

        /// <summary>
        /// Each pass re-reads the local maximum instead of keeping a counter, so the rows just
        /// written can move the value sent next. Example: an empty table gives 0, the reply holds
        /// 40 rows, they are executed, and the next request uses whatever maximum the procedure now
        /// reports; a reply of zero rows ends the loop.
        /// </summary>
        protected override SyncResult InternalGet()
        {
            long rowVersion;
            bool hasMore;
            do
            {
                rowVersion = GetMaxRowVersion();
                var httpResult = GetRequestToApi(25206.EncodeTo64() + rowVersion + 10454.EncodeTo64());

                if (!httpResult.IsSuccessStatusCode)
                {
                    string errorContent = httpResult.Content.ReadAsStringAsync().Result;
                    syncResult.IsSuccess = false;
                    syncResult.Message?.AppendLine(String.Format(25258.EncodeTo64(), httpResult.StatusCode) + 9618.EncodeTo64() + errorContent);
                    throw new Exception(String.Format(25258.EncodeTo64(), httpResult.StatusCode) + 9618.EncodeTo64() + errorContent);
                }

                var objects = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Model.References.Country>>(httpResult.Content.ReadAsStringAsync().Result);
                hasMore = objects.Count > 0;
                SyncLogManager.Info(String.Format(25368.EncodeTo64(), rowVersion, objects.Count));

                syncResult.Message?.AppendLine(String.Format(25492.EncodeTo64(), rowVersion, objects.Count));

                if (objects.Count > 0)
                    InsertOrUpdateObjects(objects);

                syncResult.IsSuccess = true;

            } while (hasMore);
            return syncResult;
        }

        protected override long GetMaxRowVersion()
        {
            using (var con = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // With commandType StoredProcedure the first argument is run as a procedure name,
                // and Dapper returns 0 when the procedure yields no row.
                return con.QueryFirstOrDefault<long>(25580.EncodeTo64(), commandType: System.Data.CommandType.StoredProcedure);
            }
        }

        protected override void InsertOrUpdateObjects(IEnumerable<Model.References.Country> objects)
        {
            SyncLogManager.Info(25666.EncodeTo64());
            syncResult.Message?.AppendLine(25666.EncodeTo64());

            using (SqlConnection c = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // One command runs per item on a single connection, with Dapper binding the item's
                // properties as parameters; a failing item throws out of the loop, leaving earlier
                // items already executed.
                foreach (var item in objects)
                {
                    c.Execute(25748.EncodeTo64(), item);
                }
                SyncLogManager.Info(String.Format(30190.EncodeTo64(), objects.ToList().Count()));

                syncResult.Message?.AppendLine(JsonConvert.SerializeObject(objects));
            }
        }
    }
}
