/*
 * Copies product form records from a remote API into the local database, batch by batch, using the
 * highest stored row version as the resume point. Syncronize sets the group and service type on
 * the inherited syncResult and delegates to InternalGet, which repeats a cycle of reading the
 * local maximum row version, calling the API with it, and upserting the returned rows through a
 * stored procedure. The cycle stops when a batch comes back empty. Errors are turned into a failed
 * syncResult rather than propagated.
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
    public class SyncProductFormService : BaseSyncService<ProductForm>
    {
        public SyncProductFormService(string token) : base(token)
        {

        }


        /// <summary>
        /// Exceptions from InternalGet, including the one raised for an HTTP error status, are
        /// caught here and recorded on syncResult, which is returned either way.
        /// </summary>
        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = "SyncProductFormService";

                return InternalGet();
            }
            catch (Exception ex)
            {
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine($@"SyncProductFormService.Syncronize" + ExceptionHelper.GetErrorMessage(ex));
                SyncLogManager.Error($@"SyncProductFormService.Syncronize" + ExceptionHelper.GetErrorMessage(ex));
                return syncResult;
            }
        }

        protected override SyncResult InternalGet()
        {
            bool hasMore;
            do
            {
                // Taken fresh each iteration so the next request starts after the rows the
                // previous iteration just stored.
                long last = GetMaxRowVersion();

                HttpResponseMessage response = GetRequestToApi($@"/Api/Definitions/ProductForm?row_version={last.ToString()}");

                // A non-success status aborts the whole run: the flag is cleared and the exception
                // unwinds to the catch in Syncronize, skipping any further batches.
                if (!response.IsSuccessStatusCode)
                {
                    string content = response.Content.ReadAsStringAsync().Result;

                    syncResult.IsSuccess = false;
                    syncResult.Message?.AppendLine($@"Api Error {response.StatusCode}" + @" " + content);
                    throw new Exception($@"Api Error {response.StatusCode}" + @" " + content);
                }

                // A JSON body of null leaves objects null, so the Count read below throws and the
                // run ends in the catch block.
                List<ProductForm> objects = JsonConvert.DeserializeObject<List<ProductForm>>(response.Content.ReadAsStringAsync().Result);

                // The loop continues only while the API keeps returning rows; a zero-length list
                // is the stop signal.
                hasMore = objects.Count > 0;
                SyncLogManager.Info($@"Row Version: [{last}]" + @" - Total received data ProductForm: [" + objects.Count + @"] ");
                syncResult.Message?.AppendLine($@"Row Version: [{last}]" + @" - Total received data ProductForm: [" + objects.Count + @"] ");
                if (objects.Count > 0)
                {
                    InsertOrUpdateObjects(objects);
                }
                
                syncResult.IsSuccess = true;
            } while (hasMore);

            return syncResult;
        }

        protected override long GetMaxRowVersion()
        {
            using (SqlConnection conn = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // With no row from the procedure, Dapper's QueryFirstOrDefault returns 0, which
                // becomes the row_version sent on the first request.
                return conn.QueryFirstOrDefault<long>($@"dbo.uspSelectProductFormMaxRowVersion", null, null, null, CommandType.StoredProcedure);
            }
        }

        protected override void InsertOrUpdateObjects(IEnumerable<ProductForm> objects)
        {
            SyncLogManager.Info($@"InsertOrUpdateObjects->Start Insert or Update databse table (dbo.ProductForm)");
            syncResult.Message?.AppendLine($@"InsertOrUpdateObjects->Start Insert or Update databse table (dbo.ProductForm)");

            using (SqlConnection conn = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                foreach (ProductForm form in objects)
                {
                    // Each form is sent in its own call with Dapper mapping its properties to
                    // parameters; no transaction is passed, so a failure part way keeps the
                    // earlier rows.
                    conn.Execute($@"dbo.uspInsertOrUpdateProductForm", form, null, null, null);
                }

                SyncLogManager.Info($@"Total Inserted or Updated databse table (dbo.ProductForm) is: [{objects.ToList().Count()}]");
                // Serializes the full batch into the result message, which therefore accumulates
                // every batch of the run.
                syncResult.Message?.AppendLine(JsonConvert.SerializeObject(objects));
            }
        }
    }
}
