/*
 * Keeps local product unit barcode rows in step with a remote API by pulling them in batches keyed
 * on the local maximum row version. InternalGet loops over GetMaxRowVersion, one API request and
 * InsertOrUpdateObjects until a reply holds no rows. Syncronize supplies the group and service
 * type and catches any failure, and each method reports into the shared inherited syncResult.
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
    public class SyncProductUnitBarcodeService : Abstracts.BaseSyncService<Model.References.ProductUnitBarcode>
    {
        public SyncProductUnitBarcodeService(string token) : base(token)
        {
        }

        /// <summary>
        /// Errors from any step, including the exception InternalGet throws for a non-success
        /// status, end the whole sync; batches already executed stay written.
        /// </summary>
        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = 20144.EncodeTo64();

                return InternalGet();
            }
            catch (Exception ex)
            {
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine($@"{20206.EncodeTo64()}{ExceptionHelper.GetErrorMessage(ex)}");
                SyncLogManager.Error($@"{20340.EncodeTo64()}{ExceptionHelper.GetErrorMessage(ex)}");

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
                // The request is two fixed parts around the current maximum written in decimal
                // digits, so each pass asks with the latest local value.
                var httpResult = GetRequestToApi(20490.EncodeTo64() + rowVersion + 10454.EncodeTo64());

                if (!httpResult.IsSuccessStatusCode)
                {
                    string errorContent = httpResult.Content.ReadAsStringAsync().Result;
                    syncResult.IsSuccess = false;
                    syncResult.Message?.AppendLine(String.Format(20564.EncodeTo64(), httpResult.StatusCode) + 9618.EncodeTo64() + errorContent);
                    throw new Exception(String.Format(20564.EncodeTo64(), httpResult.StatusCode) + 9618.EncodeTo64() + errorContent);
                }

                // Deserialized straight from the response body; the count on the next line decides
                // whether another pass follows.
                var objects = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Model.References.ProductUnitBarcode>>(httpResult.Content.ReadAsStringAsync().Result);
                hasMore = objects.Count > 0;
                SyncLogManager.Info(String.Format(20696.EncodeTo64(), rowVersion, objects.Count));

                syncResult.Message?.AppendLine(String.Format(20842.EncodeTo64(), rowVersion, objects.Count));

                if (objects.Count > 0)
                    InsertOrUpdateObjects(objects);

                // Reset to true after each successful batch, so on a normal finish the result
                // reports success.
                syncResult.IsSuccess = true;

            } while (hasMore);
            return syncResult;
        }

        protected override long GetMaxRowVersion()
        {
            using (var con = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                return con.QueryFirstOrDefault<long>(20950.EncodeTo64(), commandType: System.Data.CommandType.StoredProcedure);
            }
        }

        protected override void InsertOrUpdateObjects(IEnumerable<Model.References.ProductUnitBarcode> objects)
        {
            SyncLogManager.Info(21058.EncodeTo64());
            syncResult.Message?.AppendLine(21058.EncodeTo64());

            using (SqlConnection c = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                foreach (var item in objects)
                {
                    // Each barcode is one round trip; the connection is shared but no transaction
                    // groups the commands, so a failure partway leaves earlier rows executed.
                    c.Execute(21162.EncodeTo64(), item);
                }
                SyncLogManager.Info(String.Format(24858.EncodeTo64(), objects.ToList().Count()));

                syncResult.Message?.AppendLine(JsonConvert.SerializeObject(objects));
            }
        }
    }
}
