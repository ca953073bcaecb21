/*
 * Syncs product brand reference data from a remote API into the local database, using the same
 * batch loop as the other reference services. InternalGet pairs a locally read maximum row version
 * with each API request, deserializes the reply into ProductBrand objects and passes non-empty
 * batches to InsertOrUpdateObjects. Syncronize turns any exception from that chain into a failed
 * syncResult instead of propagating it.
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
    public class SyncProductBrandService : Abstracts.BaseSyncService<Model.References.ProductBrand>
    {
        public SyncProductBrandService(string token) : base(token)
        {
        }

        /// <summary>
        /// Always returns syncResult. On success it is the instance InternalGet filled; otherwise
        /// it is the same instance with IsSuccess false and the error text appended when Message is
        /// not null.
        /// </summary>
        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = 30236.EncodeTo64();

                return InternalGet();
            }
            catch (Exception ex)
            {
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine($@"{30286.EncodeTo64()}{ExceptionHelper.GetErrorMessage(ex)}");
                SyncLogManager.Error($@"{30408.EncodeTo64()}{ExceptionHelper.GetErrorMessage(ex)}");

                return syncResult;
            }
        }

        protected override SyncResult InternalGet()
        {
            long rowVersion;
            bool hasMore;
            do
            {
                rowVersion = GetMaxRowVersion();
                var httpResult = GetRequestToApi(30546.EncodeTo64() + rowVersion + 10454.EncodeTo64());

                // Failure is recorded before throwing, and the thrown text equals the appended
                // line, so the catch in Syncronize appends the same status information a second
                // time.
                if (!httpResult.IsSuccessStatusCode)
                {
                    string errorContent = httpResult.Content.ReadAsStringAsync().Result;
                    syncResult.IsSuccess = false;
                    syncResult.Message?.AppendLine(String.Format(30608.EncodeTo64(), httpResult.StatusCode) + 9618.EncodeTo64() + errorContent);
                    throw new Exception(String.Format(30608.EncodeTo64(), httpResult.StatusCode) + 9618.EncodeTo64() + errorContent);
                }

                var objects = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Model.References.ProductBrand>>(httpResult.Content.ReadAsStringAsync().Result);
                hasMore = objects.Count > 0;
                SyncLogManager.Info(String.Format(30728.EncodeTo64(), rowVersion, objects.Count));

                syncResult.Message?.AppendLine(String.Format(30862.EncodeTo64(), rowVersion, objects.Count));

                if (objects.Count > 0)
                    InsertOrUpdateObjects(objects);

                // Set after every successful batch; a later failing batch replaces it with false
                // through the exception path.
                syncResult.IsSuccess = true;

            } while (hasMore);
            return syncResult;
        }

        protected override long GetMaxRowVersion()
        {
            using (var con = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // Called before every request, so each page depends on what the previous batch
                // wrote locally.
                return con.QueryFirstOrDefault<long>(30958.EncodeTo64(), commandType: System.Data.CommandType.StoredProcedure);
            }
        }

        protected override void InsertOrUpdateObjects(IEnumerable<Model.References.ProductBrand> objects)
        {
            SyncLogManager.Info(31054.EncodeTo64());
            syncResult.Message?.AppendLine(31054.EncodeTo64());

            using (SqlConnection c = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                foreach (var item in objects)
                {
                    c.Execute(31146.EncodeTo64(), item);
                }
                SyncLogManager.Info(String.Format(35700.EncodeTo64(), objects.ToList().Count()));

                // The whole batch is appended as JSON, so Message grows with the size of every
                // batch synced.
                syncResult.Message?.AppendLine(JsonConvert.SerializeObject(objects));
            }
        }
    }
}
