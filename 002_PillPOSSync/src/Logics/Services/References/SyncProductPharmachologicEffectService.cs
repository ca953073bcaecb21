/*
 * Pulls pharmacologic-effect reference rows from the ERP API into the local SQL Server database.
 * Syncronize sets the group and service type on the inherited syncResult and then runs
 * InternalGet. InternalGet loops: it reads the highest local row version, requests rows from that
 * version on, and upserts the batch. It stops once the API returns an empty list. Any HTTP error
 * or exception goes to Syncronize's catch, which marks the result failed and returns it.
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
    public class SyncProductPharmachologicEffectService : BaseSyncService<ProductPharmacologicEffect>
    {
        public SyncProductPharmachologicEffectService(string token) : base(token)
        {
        }

        /// <summary>
        /// The caller gets the shared syncResult back in both paths. IsSuccess and Message report
        /// the outcome.
        /// </summary>
        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = Model.Enums.ServiceType.ProductPharmachologicEffect;

                return InternalGet();
            }
            catch (Exception ex)
            {
                syncResult.IsSuccess = false;
                // Message is used null-conditionally, so when it is null the error is only logged.
                syncResult.Message?.AppendLine("Service ProductPharmachologicEffect Error:" + ExceptionHelper.GetErrorMessage(ex));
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
                // The maximum is read again on every pass. pageSkip stays 0, so the next request
                // asks for newer rows only through the maximum the previous upsert left in the
                // table.
                rowVersion = GetMaxRowVersion();

                // Example: a local maximum of 1500 gives
                // erp/ProductPharmacologicEffect/Sync?minVerion=1500&pageSkip=0&pagingCount=
                // followed by SyncConstant.DefaultApiGetLimit.
                var response = GetRequestToApi("erp/ProductPharmacologicEffect/Sync?minVerion=" + rowVersion.ToString() + "&pageSkip=0&pagingCount=" + SyncConstant.DefaultApiGetLimit);

                if (!response.IsSuccessStatusCode)
                {
                    // The body is read with a blocking .Result so the server's text goes into both
                    // the message and the thrown exception.
                    var responseJson = response.Content.ReadAsStringAsync().Result;
                    syncResult.IsSuccess = false;
                    syncResult.Message?.AppendLine("Bad Request Error: " + string.Format("{0}", response.StatusCode) + "\n" + responseJson);
                    throw new Exception("Bad Request Error: " + string.Format("{0}", response.StatusCode) + "\n" + responseJson);
                }

                var objects = JsonConvert.DeserializeObject<List<ProductPharmacologicEffect>>(response.Content.ReadAsStringAsync().Result);

                // An empty list is the only thing that ends the loop normally.
                hasMore = objects.Count > 0;

                // The number logged first is the row version sent in the request, not a row count.
                SyncLogManager.Info($"{rowVersion} inserted or updated. count: {objects.Count}");
                syncResult.Message?.AppendLine($"{rowVersion} inserted or updated. count: {objects.Count}");

                if (objects.Count > 0)
                {
                    InsertOrUpdateObjects(objects);
                }

                // Set after each batch. If a later pass hits a bad status, that pass sets it back
                // to false before throwing.
                syncResult.IsSuccess = true;
            }
            while (hasMore);

            return syncResult;
        }

        protected override long GetMaxRowVersion()
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // QueryFirstOrDefault<long> yields 0 when no row comes back, so an empty table
                // asks the API from version 0.
                return connection.QueryFirstOrDefault<long>("erp.ProductPharmacologicEffectMaxRowVersion", commandType: CommandType.StoredProcedure);
            }
        }

        protected override void InsertOrUpdateObjects(IEnumerable<ProductPharmacologicEffect> objects)
        {
            SyncLogManager.Info("Product Pharmachologic Effect Insert or Update Started");
            syncResult.Message?.AppendLine("Product Pharmachologic Effect Insert or Update Started");
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // One call per object on a single open connection. Dapper maps the object's public
                // properties to the upsert procedure's parameters.
                foreach (var product in objects)
                {
                    connection.Execute(sql: @"[Logic].[UpsertProductPharmacologicEffect]", param: product);
                }

                SyncLogManager.Info($"Product Pharmachologic Effect Insert or Update Completed. Count: {objects.ToList().Count()}");
                // The whole batch is serialized into Message, so the text grows with every batch
                // fetched.
                syncResult.Message?.AppendLine(JsonConvert.SerializeObject(objects));
            }
        }
    }
}
