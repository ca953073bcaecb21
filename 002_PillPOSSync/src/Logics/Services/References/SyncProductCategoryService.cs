/*
 * Brings product category reference rows from a remote API into the local database, page by page.
 * The row version the local database reports drives paging: InternalGet reads it, builds the
 * request from it, deserializes the reply into ProductCategory objects, writes them through
 * InsertOrUpdateObjects and repeats. Syncronize sets the group and service type first and converts
 * any thrown exception into a failed result, so callers receive a SyncResult rather than an
 * exception.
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
    public class SyncProductCategoryService : Abstracts.BaseSyncService<Model.References.ProductCategory>
    {
        public SyncProductCategoryService(string token) : base(token)
        {
        }

        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = 35756.EncodeTo64();

                return InternalGet();
            }
            catch (Exception ex)
            {
                syncResult.IsSuccess = false;
                // The null-conditional skips the append when Message is null; the error is still
                // logged on the next line.
                syncResult.Message?.AppendLine($@"{35812.EncodeTo64()}{ExceptionHelper.GetErrorMessage(ex)}");
                SyncLogManager.Error($@"{35940.EncodeTo64()}{ExceptionHelper.GetErrorMessage(ex)}");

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
                var httpResult = GetRequestToApi(36084.EncodeTo64() + rowVersion + 10454.EncodeTo64());

                if (!httpResult.IsSuccessStatusCode)
                {
                    string errorContent = httpResult.Content.ReadAsStringAsync().Result;
                    syncResult.IsSuccess = false;
                    syncResult.Message?.AppendLine(String.Format(36152.EncodeTo64(), httpResult.StatusCode) + 9618.EncodeTo64() + errorContent);
                    throw new Exception(String.Format(36152.EncodeTo64(), httpResult.StatusCode) + 9618.EncodeTo64() + errorContent);
                }

                var objects = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Model.References.ProductCategory>>(httpResult.Content.ReadAsStringAsync().Result);
                // An empty reply ends the loop after this pass, but its count is still logged and
                // appended, so a sync that finishes normally always shows a final zero-row line.
                hasMore = objects.Count > 0;
                SyncLogManager.Info(String.Format(36278.EncodeTo64(), rowVersion, objects.Count));

                syncResult.Message?.AppendLine(String.Format(36418.EncodeTo64(), rowVersion, objects.Count));

                // The guard skips opening a database connection for an empty batch.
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
                // Dapper gives default(long), which is 0, if the procedure returns no row, so the
                // first request for a fresh table starts from zero.
                return con.QueryFirstOrDefault<long>(36520.EncodeTo64(), commandType: System.Data.CommandType.StoredProcedure);
            }
        }

        protected override void InsertOrUpdateObjects(IEnumerable<Model.References.ProductCategory> objects)
        {
            SyncLogManager.Info(36622.EncodeTo64());
            syncResult.Message?.AppendLine(36622.EncodeTo64());

            using (SqlConnection c = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                foreach (var item in objects)
                {
                    // Dapper binds the item's public properties to the command's named parameters,
                    // running items one at a time in list order.
                    c.Execute(36720.EncodeTo64(), item);
                }
                SyncLogManager.Info(String.Format(40928.EncodeTo64(), objects.ToList().Count()));

                syncResult.Message?.AppendLine(JsonConvert.SerializeObject(objects));
            }
        }
    }
}
