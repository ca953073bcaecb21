/*
 * Synchronizes product group records from a remote API into the local SQL Server database in
 * row-version batches. Syncronize sets the group and service type on the syncResult held by the
 * base class and runs InternalGet, which loops: fetch the stored maximum row version, request rows
 * from the API for that version, and upsert each row through a stored procedure. The loop exits on
 * the first empty batch, and any exception is converted by Syncronize into a failed result that is
 * returned to the caller.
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
    public class SyncProductGroupService : BaseSyncService<ProductGroup>
    {
        public SyncProductGroupService(string token) : base(token)
        {

        }


        /// <summary>
        /// The catch covers every step below, so a database error, a deserialization error or an
        /// HTTP error status all come back as IsSuccess false with the error text in Message.
        /// </summary>
        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = "SyncProductGroupService";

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
                // Re-read after each write so that successive requests move forward through the
                // server's rows instead of reusing the first value.
                long last = GetMaxRowVersion();

                HttpResponseMessage response = GetRequestToApi($@"/Api/Definitions/ProductGroup?row_version={last.ToString()}");

                if (!response.IsSuccessStatusCode)
                {
                    // The response body is read synchronously so its text can be reported with the
                    // status code before the exception is thrown.
                    string content = response.Content.ReadAsStringAsync().Result;

                    syncResult.IsSuccess = false;
                    syncResult.Message?.AppendLine($@"Api Error {response.StatusCode}" + @" " + content);
                    throw new Exception($@"Api Error {response.StatusCode}" + @" " + content);
                }

                List<ProductGroup> objects = JsonConvert.DeserializeObject<List<ProductGroup>>(response.Content.ReadAsStringAsync().Result);

                // Zero rows ends the loop; any rows mean another request will follow once this
                // batch is stored.
                hasMore = objects.Count > 0;
                SyncLogManager.Info($@"Row Version: [{last}]" + @" - Total received data ProductGroup: [" + objects.Count + @"] ");
                syncResult.Message?.AppendLine($@"Row Version: [{last}]" + @" - Total received data ProductGroup: [" + objects.Count + @"] ");
                if (objects.Count > 0)
                {
                    InsertOrUpdateObjects(objects);
                }
                
                // Overwritten on each pass; after the final empty batch it stays true unless an
                // exception intervenes.
                syncResult.IsSuccess = true;
            } while (hasMore);

            return syncResult;
        }

        protected override long GetMaxRowVersion()
        {
            using (SqlConnection conn = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // Dapper opens and closes the connection itself; when the procedure yields no row,
                // QueryFirstOrDefault returns 0, so an empty store requests row_version=0.
                return conn.QueryFirstOrDefault<long>("dbo.uspSelectProductGroupMaxRowVersion", null, null, null, CommandType.StoredProcedure);
            }
        }

        protected override void InsertOrUpdateObjects(IEnumerable<ProductGroup> objects)
        {
            SyncLogManager.Info($@"InsertOrUpdateObjects->Start Insert or Update databse table (dbo.ProductGroup)");
            syncResult.Message?.AppendLine($@"InsertOrUpdateObjects->Start Insert or Update databse table (dbo.ProductGroup)");

            using (SqlConnection conn = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                foreach (ProductGroup group in objects)
                {
                    // Runs once per group, with Dapper deriving the parameters from the group's
                    // public properties; without a transaction, rows saved before a failing call
                    // are not rolled back.
                    conn.Execute($@"dbo.uspInsertOrUpdateProductGroup", group, null, null, null);
                }

                SyncLogManager.Info($@"Total Inserted or Updated databse table (dbo.ProductGroup) is: [{objects.ToList().Count()}]");
                // Adds the batch as JSON to Message, so the message grows by one serialized batch
                // per non-empty response.
                syncResult.Message?.AppendLine(JsonConvert.SerializeObject(objects));
            }
        }
    }
}
