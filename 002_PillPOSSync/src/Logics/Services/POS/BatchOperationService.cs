/*
 * Pushes pending batch operations from the local SQL Server database to the remote API in repeated
 * rounds, and records the outcome in the shared syncResult inherited from the base service.
 * Syncronize tags that result with the group and service type, then calls InternalPostDocument.
 * Each round runs the SpPOS_GetToBatchOperation procedure, stamps each row with the shop's
 * SapCode, posts the list to api/documents/batch and, on success, marks each posted row as synced.
 * The loop continues while the procedure returns rows. A failed post throws, and the inner catch
 * turns it into a failed result, so those rows stay unsynced.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model;
using Pill.POS.Sync.Logics.Services.Abstracts;

namespace Pill.POS.Sync.Logics.Services.POS
{
    public class BatchOperationService : BaseDocumentSyncService<BatchOperation>
    {
        public BatchOperationService(string token) : base(token) { }

        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            // InternalPostDocument catches its own exceptions, so this catch only sees failures
            // raised outside that call.
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = nameof(BatchOperation);

                InternalPostDocument();
            }
            catch (Exception e)
            {
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine($"BatchOperation failed: {ExceptionHelper.GetErrorMessage(e)}");
                SyncLogManager.Error($"BatchOperation failed: {ExceptionHelper.GetErrorMessage(e)}");
            }

            return syncResult;
        }

        protected override SyncResult InternalPostDocument()
        {
            // Created before the try so the finally block can dispose it whether the loop ends
            // normally or by exception.
            var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString());

            try
            {
                var credentialsService = new CredentialsService();
                // If no credentials are found, SapCode is null and every row in each round is sent
                // with a null ShopSapCode.
                var shopSapCode = credentialsService.GetCredentials()?.SapCode;

                var hasData = true;
                
                while (hasData)
                {
                    var batchList = connection.Query<BatchOperation>("SpPOS_GetToBatchOperation")
                        .ToList();

                    batchList.ForEach(batch =>
                    {
                        batch.ShopSapCode = shopSapCode;
                    });
                    
                    hasData = batchList.Any();

                    SyncLogManager.Info($"BatchOperation to sync: {batchList.Count}");
                    syncResult.Message?.AppendLine(($"BatchOperation to sync: {batchList.Count}"));

                    // An empty round ends the loop before any HTTP call, and this is the normal
                    // way out.
                    if (batchList.Count == 0) break;

                    var http = HttpConnectionHelper.GetHttpClient();
                    http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);

                    var result = http.PostAsJsonAsync("api/documents/batch", batchList).Result;

                    var resultJson = result.Content.ReadAsStringAsync();

                    if (!result.IsSuccessStatusCode)
                    {
                        hasData = false;
                        // 400 and 500 responses put the response body in the message, while other
                        // failure codes report only the status. Both branches throw, which jumps
                        // to the catch below, so this round's rows are never marked synced.
                        if (result.StatusCode == System.Net.HttpStatusCode.BadRequest ||
                            result.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                        {
                            syncResult.IsSuccess = false;
                            syncResult.Message?.AppendLine($"BatchOperation failed: " + $"{result.StatusCode}" + $". Call: {resultJson.Result}");
                            SyncLogManager.Error($"BatchOperation failed: " + $"{result.StatusCode}" + $". Call: {resultJson.Result}");
                            throw new System.Exception($"BatchOperation failed: " + $"{result.StatusCode}" + $". Call: {resultJson.Result}");
                        }
                        else
                        {
                            syncResult.IsSuccess = false;
                            syncResult.Message?.AppendLine($"BatchOperation failed: " + $"{result.StatusCode}");
                            SyncLogManager.Error($"BatchOperation failed: " + $"{result.StatusCode}");
                            throw new System.Exception($"BatchOperation failed: " + $"{result.StatusCode}");
                        }
                    }

                    SyncLogManager.Info($"BatchOperation successful Synced: {batchList.Count}");
                    syncResult.Message?.AppendLine($"BatchOperation successful Synced: {batchList.Count}");

                    batchList.ForEach(batchOperation =>
                    {
                        // Rows are marked one at a time by Id, and only after the whole list was
                        // accepted; the next round's query runs after these updates.
                        connection.Execute(@"UPDATE Batch.BatchOperation SET IsSynced = 1 WHERE Id = @Id", batchOperation);
                    });
                }

                return syncResult;
            }
            catch (Exception ex)
            {
                // Any failure ends the loop and returns the shared result marked unsuccessful
                // instead of rethrowing.
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine($"BatchOperation failed:" + ExceptionHelper.GetErrorMessage(ex));
                SyncLogManager.Error(($"BatchOperation failed:" + ExceptionHelper.GetErrorMessage(ex)));
                return syncResult;
            }
            finally
            {
                connection?.Dispose();
            }
        }
    }
}
