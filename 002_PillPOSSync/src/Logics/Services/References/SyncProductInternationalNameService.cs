/*
 * Fetches product international name records from a remote API and upserts them into the local
 * database, advancing by row version until nothing new comes back. Syncronize labels the shared
 * syncResult with the group and service type and calls InternalGet, which repeatedly reads the
 * highest stored row version via a stored procedure, requests the rows for that version, and
 * writes each one back through another procedure. The process depends on that order: a batch must
 * be stored before the next maximum is read. Failures are caught in Syncronize and reported
 * through syncResult instead of being thrown.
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
    public class SyncProductInternationalNameService : BaseSyncService<ProductInternationalName>
    {
        public SyncProductInternationalNameService(string token) : base(token)
        {

        }


        /// <summary>
        /// Whatever happens in InternalGet, this method returns syncResult; a caller learns of
        /// failure only from IsSuccess and the appended Message text.
        /// </summary>
        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = "SyncProductInternationalNameService";

                return InternalGet();
            }
            catch (Exception ex)
            {
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine($@"SyncProductInternationalNameService.Syncronize" + ExceptionHelper.GetErrorMessage(ex));
                SyncLogManager.Error($@"SyncProductInternationalNameService.Syncronize" + ExceptionHelper.GetErrorMessage(ex));
                return syncResult;
            }
        }

        protected override SyncResult InternalGet()
        {
            bool hasMore;
            do
            {
                // Queried on each iteration, after the prior batch is written, so the row_version
                // parameter reflects the rows just stored.
                long last = GetMaxRowVersion();

                HttpResponseMessage response = GetRequestToApi($@"/Api/Definitions/ProductInternationalName?row_version={last.ToString()}");

                // Any non-2xx status stops the run: the body is read synchronously, recorded, and
                // raised as an exception for Syncronize to catch.
                if (!response.IsSuccessStatusCode)
                {
                    string content = response.Content.ReadAsStringAsync().Result;

                    syncResult.IsSuccess = false;
                    syncResult.Message?.AppendLine($@"Api Error {response.StatusCode}" + @" " + content);
                    throw new Exception($@"Api Error {response.StatusCode}" + @" " + content);
                }

                // If the body is the JSON literal null, objects is null and the Count read below
                // throws, sending control to the catch in Syncronize.
                List<ProductInternationalName> objects = JsonConvert.DeserializeObject<List<ProductInternationalName>>(response.Content.ReadAsStringAsync().Result);

                // The loop is driven solely by batch size: an empty list stops it, and a non-empty
                // list is saved and followed by another request.
                hasMore = objects.Count > 0;
                SyncLogManager.Info($@"Row Version: [{last}]" + @" - Total received data ProductGroup: [" + objects.Count + @"] ");
                syncResult.Message?.AppendLine($@"Row Version: [{last}]" + @" - Total received data ProductGroup: [" + objects.Count + @"] ");
                if (objects.Count > 0)
                {
                    InsertOrUpdateObjects(objects);
                }

                // Set on every pass, so after the final empty batch the result reads as
                // successful.
                syncResult.IsSuccess = true;
            } while (hasMore);

            return syncResult;
        }

        protected override long GetMaxRowVersion()
        {
            using (SqlConnection conn = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // When the procedure returns no row, Dapper's QueryFirstOrDefault gives the long
                // default 0, so the first request uses row_version=0.
                return conn.QueryFirstOrDefault<long>($@"dbo.uspSelectProductInternationalNameMaxRowVersion", null, null, null, CommandType.StoredProcedure);
            }
        }

        protected override void InsertOrUpdateObjects(IEnumerable<ProductInternationalName> objects)
        {
            SyncLogManager.Info($@"InsertOrUpdateObjects->Start Insert or Update databse table (dbo.ProductInternationalName)");
            syncResult.Message?.AppendLine($@"InsertOrUpdateObjects->Start Insert or Update databse table (dbo.ProductInternationalName)");

            using (SqlConnection conn = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                foreach (ProductInternationalName product in objects)
                {
                    // One call per record with its properties mapped to parameters by Dapper; no
                    // transaction is supplied, so records already written stay in place if a later
                    // call fails.
                    conn.Execute($@"dbo.uspInsertOrUpdateProductInternationalName", product, null, null, null);
                }

                SyncLogManager.Info($@"Total Inserted or Updated databse table (dbo.ProductInternationalName) is: [{objects.ToList().Count()}]");
                // The entire batch is serialized into Message, which therefore collects every
                // received batch over the run.
                syncResult.Message?.AppendLine(JsonConvert.SerializeObject(objects));
            }
        }
    }
}
