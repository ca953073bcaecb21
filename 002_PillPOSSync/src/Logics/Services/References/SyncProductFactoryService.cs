/*
 * Pulls product factory records from a remote API in batches and upserts them into the local SQL
 * Server database, tracking progress by row version. Syncronize stamps the group and service type
 * on the shared syncResult, then InternalGet loops: read the highest stored row version through a
 * stored procedure, request newer rows, write each one back, and repeat until the API returns an
 * empty list. Any failure, including a non-success HTTP status, lands in the catch of Syncronize,
 * which marks the result failed and returns it rather than rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model.References;
using Pill.POS.Sync.Logics.Services.Abstracts;
using Pill.POS.Sync.Properties;
using System.Data.SqlClient;
using Tulpep.NotificationWindow;

namespace Pill.POS.Sync.Logics.Services.References
{
    public class SyncProductFactoryService : BaseSyncService<ProductFactory>
    {
        public SyncProductFactoryService(string token) : base(token)
        {

        }


        /// <summary>
        /// Both the success and failure paths return the same syncResult object, so callers inspect
        /// IsSuccess and Message instead of catching exceptions.
        /// </summary>
        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = "SyncProductFactoryService";

                return InternalGet();
            }
            catch (Exception ex)
            {
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine($@"SyncProductGroupService.Syncronize" + ExceptionHelper.GetErrorMessage(ex));
                SyncLogManager.Error($@"SyncProductGroupService.Syncronize" + ExceptionHelper.GetErrorMessage(ex));
                return syncResult;
            }
        }

        protected override SyncResult InternalGet()
        {
            bool hasMore;
            do
            {
                // Read again on every pass, after the previous batch was written, so each request
                // continues from whatever is now stored locally.
                long last = GetMaxRowVersion();

                HttpResponseMessage response = GetRequestToApi($@"/Api/Definitions/ProductFactory?row_version={last.ToString()}");

                if (!response.IsSuccessStatusCode)
                {
                    // The error body is read synchronously through .Result and goes into both the
                    // message and the thrown exception, which Syncronize catches.
                    string content = response.Content.ReadAsStringAsync().Result;

                    syncResult.IsSuccess = false;
                    syncResult.Message?.AppendLine($@"Api Error {response.StatusCode}" + @" " + content);
                    throw new Exception($@"Api Error {response.StatusCode}" + @" " + content);
                }

                List<ProductFactory> objects = JsonConvert.DeserializeObject<List<ProductFactory>>(response.Content.ReadAsStringAsync().Result);

                // An empty batch is the only way out of the loop; a non-empty one is written and
                // followed by another request.
                hasMore = objects.Count > 0;
                SyncLogManager.Info($@"Row Version: [{last}]" + @" - Total received data ProductGroup: [" + objects.Count + @"] ");
                syncResult.Message?.AppendLine($@"Row Version: [{last}]" + @" - Total received data ProductGroup: [" + objects.Count + @"] ");
                if (objects.Count > 0)
                {
                    InsertOrUpdateObjects(objects);
                }
                
                // Set after every pass, including the final empty one, so a run that reaches the
                // end reports success.
                syncResult.IsSuccess = true;
            } while (hasMore);

            return syncResult;
        }

        protected override long GetMaxRowVersion()
        {
            using (SqlConnection conn = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // Dapper opens and closes the connection for this call; if the procedure returns
                // no row, QueryFirstOrDefault yields the long default 0, so the request asks for
                // row_version=0.
                return conn.QueryFirstOrDefault<long>($@"dbo.uspSelectProductFactoryMaxRowVersion", null, null, null, CommandType.StoredProcedure);
            }
        }

        protected override void InsertOrUpdateObjects(IEnumerable<ProductFactory> objects)
        {
            SyncLogManager.Info($@"InsertOrUpdateObjects->Start Insert or Update databse table (dbo.ProductGroup)");
            syncResult.Message?.AppendLine($@"InsertOrUpdateObjects->Start Insert or Update databse table (dbo.ProductGroup)");

            using (SqlConnection conn = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                foreach (ProductFactory factory in objects)
                {
                    // One round trip per entity with no transaction passed, so rows written before
                    // a failing call stay written; Dapper builds the parameters from the entity's
                    // public properties.
                    conn.Execute($@"dbo.uspInsertOrUpdateProductFactory", factory, null, null, null);
                }

                SyncLogManager.Info($@"Total Inserted or Updated databse table (dbo.ProductFactory) is: [{objects.ToList().Count()}]");
                // The whole batch is appended as JSON, so Message grows with every batch received
                // in this run.
                syncResult.Message?.AppendLine(JsonConvert.SerializeObject(objects));
            }
        }
    }
}
