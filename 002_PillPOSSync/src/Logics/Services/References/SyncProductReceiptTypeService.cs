/*
 * Copies product receipt types from the ERP API into the local database in batches. Syncronize
 * stamps the group and service type onto syncResult and hands off to InternalGet. InternalGet
 * keeps requesting rows newer than the local maximum row version and upserts each batch until the
 * API answers with an empty list. A failed HTTP status throws, and Syncronize's catch records the
 * error in syncResult and the log instead of rethrowing.
 */
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model.References;
using Pill.POS.Sync.Logics.Services.Abstracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace Pill.POS.Sync.Logics.Services.References
{
    public class SyncProductReceiptTypeService : BaseSyncService<ProductReceiptType>
    {
        public SyncProductReceiptTypeService(string token) : base(token)
        {
        }

        /// <summary>
        /// The same syncResult instance comes back whether the pull succeeded or failed.
        /// </summary>
        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = Model.Enums.ServiceType.ProductReceiptType;

                return InternalGet();
            }
            catch (Exception ex)
            {
                syncResult.IsSuccess = false;
                // With a null Message, nothing is appended and the error only reaches the log.
                syncResult.Message?.AppendLine("Service ProductReceiptType Error:" + ExceptionHelper.GetErrorMessage(ex));
                SyncLogManager.Error("Service Error:" + ExceptionHelper.GetErrorMessage(ex));
                return syncResult;
            }
        }

        protected override SyncResult InternalGet()
        {
            var rowVersion = 0L;
            bool hasMore;

            do
            {
                // Recomputed each iteration because the request always skips 0 rows. Progress
                // comes only from the larger maximum written by the previous batch's upsert.
                rowVersion = GetMaxRowVersion();

                // For a local maximum of 0 the request is
                // erp/ProductReceiptType/Sync?minVerion=0&pageSkip=0&pagingCount= plus
                // SyncConstant.DefaultApiGetLimit.
                var response = GetRequestToApi("erp/ProductReceiptType/Sync?minVerion=" + rowVersion.ToString() + "&pageSkip=0&pagingCount=" + SyncConstant.DefaultApiGetLimit);

                if (!response.IsSuccessStatusCode)
                {
                    // Read synchronously so the response body can be copied into the message and
                    // into the exception caught by Syncronize.
                    var responseJson = response.Content.ReadAsStringAsync().Result;
                    syncResult.IsSuccess = false;
                    syncResult.Message?.AppendLine("Bad Request Error: " + string.Format("{0}", response.StatusCode) + "\n" + responseJson);
                    throw new Exception("Bad Request Error: " + string.Format("{0}", response.StatusCode) + "\n" + responseJson);
                }

                var objects = JsonConvert.DeserializeObject<List<ProductReceiptType>>(response.Content.ReadAsStringAsync().Result);

                // The loop ends normally only when the API returns no rows.
                hasMore = objects.Count > 0;

                // The value logged here is the requested row version, not the number of rows
                // written.
                SyncLogManager.Info($"{rowVersion} inserted or updated. count: {objects.Count}");
                syncResult.Message?.AppendLine($"{rowVersion} inserted or updated. count: {objects.Count}");

                if (objects.Count > 0)
                {
                    InsertOrUpdateObjects(objects);
                }

                // Set on every successful batch. A later bad status clears it before throwing.
                syncResult.IsSuccess = true;
            }
            while (hasMore);

            return syncResult;
        }

        protected override long GetMaxRowVersion()
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // Returns 0 when the procedure gives no row, so an empty table starts from version
                // 0.
                return connection.QueryFirstOrDefault<long>("erp.ProductReceiptTypeMaxRowVersion", commandType: CommandType.StoredProcedure);
            }
        }

        protected override void InsertOrUpdateObjects(IEnumerable<ProductReceiptType> objects)
        {
            SyncLogManager.Info("Product Receipt Type Insert or Update Started");
            syncResult.Message?.AppendLine("Product Receipt Type Insert or Update Started");
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // Each object is upserted separately on the one connection, with Dapper turning
                // its properties into procedure parameters.
                foreach (var product in objects)
                {
                    connection.Execute(sql: @"[Logic].[UpsertProductReceiptType]", param: product);
                }

                SyncLogManager.Info($"Product Receipt Type Inser or Update Completed. Count: {objects.ToList().Count()}");
                // The full batch is appended to Message as JSON.
                syncResult.Message?.AppendLine(JsonConvert.SerializeObject(objects));
            }
        }
    }
}
