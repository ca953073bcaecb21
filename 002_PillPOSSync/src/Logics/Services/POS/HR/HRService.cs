/*
 * Pulls employees from the server API in batches and saves each one into POS.PS_USER through a
 * stored procedure. Syncronize labels the shared syncResult, runs only when IsElveRex finds the
 * partner row, and then hands off to InternalGet. InternalGet repeats four steps: read the local
 * maximum RowVersion, request employees past it, save the batch, and stop once a batch comes back
 * empty. Each pass reads the maximum again, so the next request starts from whatever the saved
 * rows left in PS_USER. Any exception is caught in Syncronize and recorded on syncResult and in
 * the log, not rethrown.
 */
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model.Organization;
using Pill.POS.Sync.Logics.Services.Abstracts;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;

namespace Pill.POS.Sync.Logics.Services.POS.HR
{
    /// <summary>
    /// Pulls employee batches into POS.PS_USER, but only when the local database holds the business
    /// partner with the code checked in IsElveRex.
    /// </summary>
    public class HRService : BaseSyncService<Models.Employee>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HRService(string token) : base(token) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = "PFS_USER";

                // If no partner row matches, the method returns without running the sync and
                // leaves IsSuccess as this method found it.
                if (!IsElveRex())
                    return syncResult;

                return InternalGet();
            }
            catch (Exception ex)
            {
                // The exception is swallowed here, so callers learn of the failure only through
                // IsSuccess and Message. The ?. skips appending when Message is null.
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine("‼ OnSyncError: " + ExceptionHelper.GetErrorMessage(ex));

                SyncLogManager.Error("Error OnSyncError. " + ExceptionHelper.GetErrorMessage(ex));
                return syncResult;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsElveRex()
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // For a class type, Dapper's QueryFirstOrDefault gives null when no row matches,
                // so the result is true only if at least one row has this code.
                return connection.QueryFirstOrDefault<BusinessPartner>("SELECT * FROM Organization.BusinessPartner WHERE BusinessPartnerCode = '8993388155008'") != null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override SyncResult InternalGet()
        {
            bool hasIItem;
            // Runs at least once and keeps going until the server returns an empty list.
            do
            {
                var maxRowversion = GetMaxRowVersion();

                // With a local maximum of 1500 the request path is
                // "Employee/GetEmployee/1500?take=".
                var response = GetRequestToApi("Employee/GetEmployee/" + maxRowversion.ToString() + "?take=");

                if (!response.IsSuccessStatusCode)
                {
                    var error = response.Content.ReadAsStringAsync().Result;

                    syncResult.IsSuccess = false;
                    syncResult.Message?.AppendLine($"Error {response.StatusCode}]: " + error);

                    // The error is recorded on syncResult before the throw, so after Syncronize
                    // catches it the Message holds both this line and the OnSyncError line.
                    throw new Exception($"Error {response.StatusCode}]: " + error);
                }

                var employees = JsonConvert.DeserializeObject<List<Models.Employee>>(response.Content.ReadAsStringAsync().Result);

                // An empty batch ends the loop after this pass. A non-empty batch triggers another
                // request from the newly read maximum.
                hasIItem = employees.Count > 0;

                SyncLogManager.Info($"Succeed Get Data From Server RowVersion '{maxRowversion}', items count: {employees.Count}.");
                syncResult.Message?.AppendLine($"Get {maxRowversion} form items count: {employees.Count} Success!");

                if (employees.Count > 0) InsertOrUpdateObjects(employees);
                syncResult.IsSuccess = true;
            } while (hasIItem);

            return syncResult;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override long GetMaxRowVersion()
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // ISNULL turns an empty table into 0, so the first sync asks for everything after
                // RowVersion 0.
                return connection.QueryFirstOrDefault<long>("SELECT ISNULL(MAX(RowVersion), 0) FROM POS.PS_USER");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InsertOrUpdateObjects(IEnumerable<Models.Employee> objects)
        {
            SyncLogManager.Info($"Success to get data From Server...");
            syncResult.Message?.AppendLine($"Success to get data From Server...");

            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                foreach (var employee in objects)
                {
                    // Each employee gets its own command on the same open connection, with Dapper
                    // taking parameters from the properties of the object EmployeeHelper.ToPosUser
                    // returns.
                    connection.Execute("[POS].[Procedure_Integration_SaveEmployee]", EmployeeHelper.ToPosUser(employee));
                }

                SyncLogManager.Info($"Insert Or Update Success! Count: {objects.ToList().Count()}");
                // The whole batch is serialized into Message, so the message grows with every
                // employee saved.
                syncResult.Message?.AppendLine(JsonConvert.SerializeObject(objects));
            }
        }
    }
}
