/*
 * Pulls money operations from the server API in pages and merges them into the local database
 * until the API returns an empty page. Restore tags the shared _syncResult with a fixed service
 * identifier and calls GetAndInsertObjects. That method reads a local maximum through GetMaxValue,
 * requests the list for that value, and passes each non-empty page to InsertObjects. Restore
 * catches any exception from the loop, including a failed HTTP status, marks the result failed and
 * returns it instead of throwing.
 */
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model.Operations;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Net.Http;

namespace Pill.POS.Sync.Logics.RestoreDatabaseServices.Operations
{
    public class MoneyOperationRestoreService : Abstracts.BaseRestoreService<MoneyOperation>, IRestoreService
    {
        /// <summary>
        /// 
        /// </summary>
        /// <param name="token"></param>
        public MoneyOperationRestoreService(string token) : base(token)
        {

        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public SyncResult Restore()
        {
            try
            {
                // The identifier is set before the work starts, so both the success result and the
                // failure result carry it.
                _syncResult.ServiceType = "D126FA29-4229-43C3-BDA0-E9B24280EDBE";
                return GetAndInsertObjects();
            }
            catch (Exception e)
            {
                _syncResult.IsSuccess = false;
                // Message is null-checked, so if it is unset the error goes only to the log.
                _syncResult.Message?.AppendLine("HATA! : " + ExceptionHelper.GetErrorMessage(e));
                SyncLogManager.Error("HATA! : " + ExceptionHelper.GetErrorMessage(e));
                return _syncResult;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override SyncResult GetAndInsertObjects()
        {
            bool isContinue;
            // Each pass reads the maximum from the database again, so progress depends on the
            // merge raising that value. The loop stops only when the API returns an empty list.
            do
            {
                var maxValue = GetMaxValue();
                HttpResponseMessage response = GetObjectsFromApi(string.Format("/operations/money/list/{0}", maxValue));
                if (!response.IsSuccessStatusCode)
                {
                    _syncResult.IsSuccess = false;
                    // The failure is recorded on _syncResult and then thrown, so Restore's catch
                    // appends a second error line to the same Message.
                    _syncResult.Message?.AppendLine(string.Format("StatusCode: {0} ", response.StatusCode) + Environment.NewLine + "Content: " + response.Content.ReadAsStringAsync().Result);
                    throw new Exception(string.Format("StatusCode: {0} ", response.StatusCode) + Environment.NewLine + "Content: " + response.Content.ReadAsStringAsync().Result);
                }
                var objects = JsonConvert.DeserializeObject<List<MoneyOperation>>(response.Content.ReadAsStringAsync().Result);
                isContinue = objects.Count > 0;
                SyncLogManager.Info(string.Format("MoneyOperation GetAndInsertObjects - Date: {0}, Count: {1} ", maxValue, objects.Count));
                _syncResult.Message?.AppendLine(string.Format("MoneyOperation GetAndInsertObjects - Date: {0}, Count: {1}", maxValue, objects.Count));
                // For example, pages of 500, then 120, then 0 records give three API requests and
                // two InsertObjects calls.
                if (isContinue)
                    InsertObjects(objects);
            }
            while (isContinue);
            return _syncResult;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override long GetMaxValue()
        {
            using (SqlConnection connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // Dapper returns 0 when the query yields no row, so with an empty table the first
                // request uses value 0.
                return connection.QueryFirstOrDefault<long>(GetQueryFromResource<MoneyOperationRestoreService>("SelectMaxValue"));
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="documents"></param>
        public override void InsertObjects(List<MoneyOperation> documents)
        {
            SyncLogManager.Info("MoneyOperation - InsertObjects - Insert");
            _syncResult.Message?.AppendLine("MoneyOperation - InsertObjects - Insert");

            using (SqlConnection connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // Dapper runs the merge once for each list element, using that element's
                // properties as parameters. Three operations therefore mean three executions,
                // logged as Attempt Count 3.
                connection.Execute(GetQueryFromResource<MoneyOperationRestoreService>("MergeWithParameters"), documents);
                SyncLogManager.Info(string.Format("MoneyOperation - InsertObjects - Attempt Count: {0}", documents.Count));
                _syncResult.Message?.AppendLine(string.Format("MoneyOperation - InsertObjects - Attempt Count: {0}", documents.Count));
            }
        }

    }
}
