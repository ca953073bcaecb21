/*
 * Pushes locally waiting money operations to the remote API one at a time, and flags each one as
 * synchronized in SQL Server only after the API accepts it. Syncronize tags the inherited
 * syncResult with the group and service type, then calls InternalPostDocument. That method reads
 * the waiting rows, posts each one as JSON to MoneyOperation/Create with a bearer token, and runs
 * the update procedure for each accepted row. The first rejected post throws and Syncronize
 * catches it, so that row and every row after it stay waiting for a later run, while rows already
 * posted stay flagged. The pull-side overrides all throw NotSupportedException.
 */
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model.Operations;
using Pill.POS.Sync.Logics.Services.Abstracts;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Pill.POS.Sync.Logics.Services.Operations
{
    public class MoneyOperationService : BaseDocumentSyncService<MoneyOperation>
    {
        public MoneyOperationService(string token) : base(token)
        {

        }

        /// <summary>
        /// Both paths return the same syncResult, so callers read success and messages from it
        /// rather than catching exceptions.
        /// </summary>
        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = Enums.ServiceTypes.MoneyOperation;
                
                InternalPostDocument();

                return syncResult;
            }
            catch (Exception ex)
            {
                syncResult.IsSuccess = false;
                // Message may be null, in which case only the log entry records the failure.
                syncResult.Message?.AppendLine("MoneyOperation Message: " + ExceptionHelper.GetErrorMessage(ex));
                SyncLogManager.Error("MoneyOperation Message: " + ExceptionHelper.GetErrorMessage(ex));
                return syncResult;
            }
        }

        protected override SyncResult InternalPostDocument()
        {
            using (var sqlConnection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                IEnumerable<MoneyOperation> allMoneyOperationData = sqlConnection.Query<Model.Operations.MoneyOperation>("GetWaitingMoneyOperation");
                // The rows are materialized so the count can be logged before any post, and the
                // list stays fixed while the same connection runs the update calls.
                List<MoneyOperation> moneyOperations = allMoneyOperationData.ToList();

                syncResult.Message?.AppendLine($"Execute MoneyOperationService_Post : {moneyOperations.Count}");

                var httpClient = HttpConnectionHelper.GetHttpClient();
                // Every request in the loop carries Token from the base class as a bearer
                // credential.
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);

                foreach (Model.Operations.MoneyOperation moneyOperation in moneyOperations)
                {
                    // Blocking on Result makes the posts go out strictly one after another, with
                    // each row waiting for the previous response.
                    var httpResponseMessage = httpClient.PostAsJsonAsync("MoneyOperation/Create", moneyOperation).Result;
                    // The body read starts here, but its Result is only read on the failure paths
                    // below.
                    var responseContent = httpResponseMessage.Content.ReadAsStringAsync();
                    if (!httpResponseMessage.IsSuccessStatusCode)
                    {
                        // Only 400 and 500 responses put the response body into the message; other
                        // failure codes record just the status.
                        if(httpResponseMessage.StatusCode == System.Net.HttpStatusCode.BadRequest || httpResponseMessage.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                        {
                            syncResult.IsSuccess = false;
                            syncResult.Message?.AppendLine($"Http Error: " + string.Format("{0}", httpResponseMessage.StatusCode) + $" Message: {responseContent.Result}");
                            SyncLogManager.Error($"Http Error: " + string.Format("{0}", httpResponseMessage.StatusCode) + $" Message: {responseContent.Result}");
                        }
                        else
                        {
                            syncResult.IsSuccess = false;
                            syncResult.Message?.AppendLine($"Http Error: " + string.Format("{0}", httpResponseMessage.StatusCode));
                            SyncLogManager.Error($"Http Error: " + string.Format("{0}", httpResponseMessage.StatusCode));
                        }
                        

                        // Throwing ends the loop: the rejected row is not flagged and the
                        // remaining rows are not posted.
                        throw new Exception(responseContent.Result);
                    }

                    // This runs only after a success status, so a row is flagged only when the API
                    // took it; Dapper maps the operation's public properties to the procedure's
                    // parameters.
                    sqlConnection.Execute("MoneyOperation_IsSyncUpdate", moneyOperation);

                    syncResult.Message?.AppendLine("MoneyOperation: " + moneyOperation.CashierName + " --> " + string.Format("Cash : {0}, MoneyOperationValue : {1}", moneyOperation.CashNumber, moneyOperation.Amount));
                }
                return syncResult;
            }
        }

        /// <summary>
        /// This service only pushes data, so the pull and document-header hooks of the base class
        /// throw if they are called.
        /// </summary>
        protected override SyncResult InternalGet()
        {
            throw new NotSupportedException();
        }

        protected override long GetMaxRowVersion()
        {
            throw new NotSupportedException();
        }

        protected override void InsertOrUpdateObjects(IEnumerable<MoneyOperation> objects)
        {
            throw new NotSupportedException();
        }

        protected override void InternalInsertOrUpdateDocumentHeader(MoneyOperation document)
        {
            throw new NotSupportedException();
        }

        protected override void UpdateDocumentIfSuccess(MoneyOperation document)
        {
            throw new NotSupportedException();
        }
    }
}
