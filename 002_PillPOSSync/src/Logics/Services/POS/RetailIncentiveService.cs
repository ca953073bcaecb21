/*
 * Pulls retail incentives from the server one at a time and writes each one, with its offers, into
 * the local database. Syncronize labels the shared syncResult and runs InternalGet, which repeats
 * four steps: read the highest local RowVersionValue, request the next incentive past it, save it,
 * and stop when the response deserializes to null. InsertOrUpdateObjects first saves the incentive
 * row and then passes each offer to RetailIncentiveOfferService. Only when both steps finish does
 * it mark the matching RetailEvent row as sync-finished. Exceptions from any step reach Syncronize
 * and are turned into a failed syncResult by OnSyncError.
 */
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model.POS;
using Pill.POS.Sync.Logics.Services.Abstracts;
using System;
using System.Data.SqlClient;
using System.Net.Http;
using System.Runtime.CompilerServices;

namespace Pill.POS.Sync.Logics.Services.POS
{
    public class RetailIncentiveService : BaseSyncService<RetailIncentive>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RetailIncentiveService(string token) : base(token) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = "PS_RETAIL_INCENTIVE";
                // Nothing past this call is rethrown, because OnSyncError reports the failure only
                // through the returned syncResult.
                return InternalGet();
            }
            catch (Exception ex)
            {
                return OnSyncError(ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override SyncResult InternalGet()
        {
            bool hasIItem;
            // Each pass handles exactly one incentive, so N pending incentives take N+1 requests,
            // the last of which returns nothing.
            do
            {
                SyncLogManager.Info("Getting from server...");

                var maxRowversion = GetMaxRowVersion();

                // With a local maximum of 42 the request path is
                // "RetailIncentive/GetRetailIncentive/42".
                var response = GetRequestToApi("RetailIncentive/GetRetailIncentive/" + maxRowversion.ToString());

                if (!response.IsSuccessStatusCode)
                {
                    var error = response.Content.ReadAsStringAsync().Result;

                    syncResult.IsSuccess = false;
                    syncResult.Message?.AppendLine($"RetailIncentive [{response.StatusCode}]: " + error);

                    // The failure is recorded on syncResult before the throw, so OnSyncError adds
                    // a second line to the same Message.
                    throw new Exception($"RetailIncentive [{response.StatusCode}]: " + error);
                }

                var item = JsonConvert.DeserializeObject<RetailIncentive>(response.Content.ReadAsStringAsync().Result);

                // A body that deserializes to null ends the loop. In that pass the log lines show
                // an empty ID, because of item?.
                hasIItem = item != null;

                SyncLogManager.Info($"Succeed Get RetailIncentive From Server RowVersion '{maxRowversion}' with ID: {item?.RetailEventID}.");
                syncResult.Message?.AppendLine($"Get {maxRowversion} with ID: {item?.RetailEventID} form RetailIncentive Success!");

                 if (hasIItem) InsertOrUpdateObjects(item);
                syncResult.IsSuccess = true;
            } while (hasIItem);

            return syncResult;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override long GetMaxRowVersion()
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // ISNULL makes an empty PS_RETAIL_INCENTIVE yield 0, so the first request starts
                // from version 0.
                return connection.QueryFirstOrDefault<long>("SELECT ISNULL(MAX(PS_RETAIL_INCENTIVE.RowVersionValue),0) FROM POS.PS_RETAIL_INCENTIVE");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InsertOrUpdateObjects(RetailIncentive item)
        {
            // The order is fixed: the incentive row, then its offers, then the RetailEvent flag.
            // An exception in either earlier step skips the flag update.
            InternalInsertOrUpdate(item);
            InternalInsertRetailIncentiveOffer(item.RetailIncentiveOfferList);
            UpdateRetailIncentiveIfSuccess(item);

            SyncLogManager.Info($"Success to get RetailIncentive From Server with Version: {item.RowVersionValue}");
            syncResult.Message?.AppendLine(JsonConvert.SerializeObject(item));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InternalInsertOrUpdate(RetailIncentive item)
        {
            try
            {
                InternalExecuteRetailIncentive(item);
            }
            catch (Exception ex)
            {
                // The rewrapped message adds the RowVersionValue so the failing incentive can be
                // identified. The original exception is not attached.
                throw new Exception($"Failed put RetailIncentive With RowVersion: '{item.RowVersionValue}'!, Error: {ExceptionHelper.GetErrorMessage(ex)}");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InternalExecuteRetailIncentive(RetailIncentive item)
        {
            SyncLogManager.Info("Executing... Procedure_Integration_SaveRetailIncentive)");
            syncResult.Message?.AppendLine("Executing... Procedure_Integration_SaveRetailIncentive)");

            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                connection.Execute("[POS].[Procedure_Integration_SaveRetailIncentive]", item);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InternalInsertRetailIncentiveOffer(System.Collections.Generic.List<RetailIncentiveOffer> objects)
        {
            // One offer service instance handles every offer in this incentive, in list order.
            IBaseRetailIncentiveService<RetailIncentiveOffer> retailIncentiveOfferService = new RetailIncentiveOfferService();

            foreach (var item in objects)
            {
                retailIncentiveOfferService.InsertOrUpdateObjects(item);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateRetailIncentiveIfSuccess(RetailIncentive item)
        {
            using (var conn = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // Dapper binds @RetailEventID from the item's RetailEventID property. GETDATE
                // records the database server's clock, not the client's.
                conn.Execute(@"
                    UPDATE  RetailEvent 
                    SET     IsSyncFinished = 1, 
                            FinishSyncDateTime = GETDATE()
                    WHERE   RetailEvent.RetailEventID = @RetailEventID",
                        item);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private SyncResult OnSyncError(Exception exception)
        {
            // This method is the single failure path for Syncronize: it flags failure, appends to
            // Message when Message is present, and logs the error.
            syncResult.IsSuccess = false;
            syncResult.Message?.AppendLine("‼ OnSyncError: " + ExceptionHelper.GetErrorMessage(exception));

            SyncLogManager.Error("Error OnSyncError. " + ExceptionHelper.GetErrorMessage(exception));
            return syncResult;
        }

    }
}
