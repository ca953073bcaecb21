/*
 * Fetches pending sync actions from the API and runs each one's SQL against the local database.
 * InternalGet loops: read the highest RowVersionValue recorded in SyncActions, request actions
 * after it, execute them in order, and repeat until the API returns none. Each executed action is
 * inserted into SyncActions with its timing and result. That insert raises the cursor for the next
 * request and marks its SyncActionGuid as done. The first failing action stops the loop, and
 * Syncronize returns the result with IsSuccess false.
 */
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model.Actions;
using Pill.POS.Sync.Logics.Services.Abstracts;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Net.Http;

namespace Pill.POS.Sync.Logics.Services.Actions
{
    public class BeforeSyncActionService : BaseSyncService<SyncAction>
    {
        public BeforeSyncActionService(string token) : base(token)
        { }

        /// <summary>
        /// syncGroup is only copied onto the result; it does not change which actions are fetched.
        /// </summary>
        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = "BeforeSyncActionService";
                return InternalGet();
            }
            catch (Exception e)
            {
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine("Hata: " + ExceptionHelper.GetErrorMessage(e));
                SyncLogManager.Error("Hata: " + ExceptionHelper.GetErrorMessage(e));
                return syncResult;
            }
        }
        protected override SyncResult InternalGet()
        {
            bool hasActions;
            do
            {
                var maxRowVersion = GetMaxRowVersion();
                // The query has no {0} placeholder, so every retry attempt in GetRequestToApi
                // sends the same URL.
                var httpResponseMessage = GetRequestToApi("SyncActions/GetSyncActions?rowVersion=" + maxRowVersion);

                if (!httpResponseMessage.IsSuccessStatusCode)
                {
                    var content = httpResponseMessage.Content.ReadAsStringAsync().Result;
                    syncResult.IsSuccess = false;
                    syncResult.Message?.AppendLine($"Statu :{httpResponseMessage.StatusCode} | Hata:{content}");
                    throw new Exception($"Statu :{httpResponseMessage.StatusCode} | Hata:{content}");
                }
                List<SyncAction> actions = JsonConvert.DeserializeObject<List<SyncAction>>(httpResponseMessage.Content.ReadAsStringAsync().Result);
                hasActions = actions.Count > 0;
                SyncLogManager.Info($"Revizyon : {maxRowVersion} | Gelen Kayit Sayisi : {actions.Count}");
                syncResult.Message?.AppendLine($"Revizyon : {maxRowVersion} | Gelen Kayit Sayisi : {actions.Count}");
                if (actions.Count > 0)
                {
                    ExecuteBeforeAction(actions);
                }
                // Set after every completed pass. A failing action throws before this line, so the
                // false value it sets is never overwritten here.
                syncResult.IsSuccess = true;
            } while (hasActions);

            return syncResult;
        }

        protected override long GetMaxRowVersion()
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // ISNULL makes an empty table yield 0, so the first call requests actions from
                // version 0.
                return connection.QueryFirstOrDefault<long>("SELECT ISNULL(MAX(RowVersionValue),0) AS MaxRowVersion FROM SyncActions WITH (NOWAIT)");
            }
        }

        private void ExecuteBeforeAction(List<SyncAction> actions)
        {
            SyncLogManager.Info("Before action işlemleri başladı..");
            syncResult.Message?.AppendLine("Before action işlemleri başladı..");
            // Actions run one by one in the order the API returned them, each on its own
            // connection. An exception from one skips the rest of the batch.
            actions.ForEach(InternalExecute);
            SyncLogManager.Info("Before action işlemleri bitti..");
            syncResult.Message?.AppendLine("Before action işlemleri bitti..");
        }

        private void InternalExecute(SyncAction syncAction)
        {
            try
            {
                using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
                {
                    var existsAction = connection.QueryFirstOrDefault<SyncAction>("select * from SyncActions where SyncActionGuid = @actionGUID", new { actionGUID = syncAction.SyncActionGuid });
                    // An action whose GUID is already recorded is treated as an error, not
                    // skipped, so a repeated action aborts the whole run.
                    if (existsAction != null)
                    {
                        throw new Exception("Bu Action Sistemde Kurulmuştur!");
                    }
                    syncAction.ExecuteDate = DateTime.Now;
                    // Data is executed verbatim as SQL, and the action is recorded only if this
                    // succeeds.
                    connection.Execute(syncAction.Data);
                    syncAction.ExecuteEndDate = DateTime.Now;
                    syncAction.ExecuteResult = true;
                    // The record is written on the same connection after execution. If this insert
                    // fails, the catch below reports the action as failed although its SQL already
                    // ran.
                    InternalInsertAction(syncAction, connection);
                }
            }
            catch (Exception e)
            {
                syncAction.ExecuteResult = false;
                syncAction.ResultMessage = ExceptionHelper.GetErrorMessage(e);
                SyncLogManager.Error(ExceptionHelper.GetErrorMessage(e));
                syncResult.Message?.AppendLine(ExceptionHelper.GetErrorMessage(e));
                syncResult.IsSuccess = false;
                // The action's ExecuteResult and ResultMessage are set, but the failed action is
                // not saved. The rethrown message carries its Number and Name.
                throw new Exception(string.Format("{0} {1} -> {2}", syncAction.Number, syncAction.Name, ExceptionHelper.GetErrorMessage(e)));
            }
        }

        private void InternalInsertAction(SyncAction action, SqlConnection connection)
        {
            SyncLogManager.Info("Before Sync action insert işlemi başladı..");
            syncResult.Message?.AppendLine("Before Sync action insert işlemi başladı..");
            connection.Execute(@"INSERT INTO [SyncActions] ([TypeText],[TypeValue],[Number],[Name],[Data],[ActionDate],[ActionType],[ActionTypeText],[ReferenceId],[SyncActionGuid],[ExecuteDate],[ExecuteEndDate],[ExecuteResult],[ResultMessage],[OCounter],[InsertedDate]) 
                                VALUES (@TypeText,@TypeValue,@Number,@Name,@Data,@ActionDate,@ActionType,@ActionTypeText,@ReferenceId,@SyncActionGuid,@ExecuteDate,@ExecuteEndDate,@ExecuteResult,@ResultMessage,@OCounter,@InsertedDate)", action);
            SyncLogManager.Info($"Before sync action insert edildi..[{action.Number}]-[{action.Name}]");
            syncResult.IsSuccess = true;
            syncResult.Message?.AppendLine($"Before sync action insert edildi..[{action.Number}]-[{action.Name}]");
        }

        /// <summary>
        /// Saving happens in InternalInsertAction, so the base hook is left empty.
        /// </summary>
        protected override void InsertOrUpdateObjects(IEnumerable<SyncAction> objects)
        { }
    }
}
