/*
 * Sends product orders waiting in the local database to the remote api/documents/productOrder
 * endpoint in rounds, and marks each accepted order as synced. Syncronize tags the shared
 * syncResult with the group and service type and returns whatever InternalPostDocument returns.
 * That method has no catch of its own: a rejected post throws, the exception leaves the using
 * block, and Syncronize's catch records the failure. Each round runs
 * SpDC_GetHeaderForSyncProductOrder again, so the loop ends on the first round that returns no
 * orders or on a failed post.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Dapper;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model.POS;
using Pill.POS.Sync.Logics.Services.Abstracts;

namespace Pill.POS.Sync.Logics.Services.POS
{
    public class ProductOrderService : BaseDocumentSyncService<ProductOrder>
    {
        public ProductOrderService(string token) : base(token) { }

        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = nameof(ProductOrder);

                return InternalPostDocument();
            }
            catch (Exception e)
            {
                // Reached when a post fails or a database call throws; the result is returned
                // marked unsuccessful instead of rethrowing.
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine($"ProductOrderService failed: {ExceptionHelper.GetErrorMessage(e)}");
                SyncLogManager.Error($"ProductOrderService failed: {ExceptionHelper.GetErrorMessage(e)}");
                return syncResult;
            }
        }

        protected override SyncResult InternalPostDocument()
        {
            SyncLogManager.Info($"Process Documents: ProductOrder");
            syncResult.Message?.AppendLine($"Process Documents: ProductOrder");
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                bool goAgain;

                do
                {
                    var productOrders = connection
                        .Query<ProductOrder>("SpDC_GetHeaderForSyncProductOrder");
                    
                    SyncLogManager.Info($"Process {nameof(ProductOrder)}: Document count: {productOrders.Count()}");
                    syncResult.Message?.AppendLine($"Process {nameof(ProductOrder)}: Document count: {productOrders.Count()}");

                    // Any orders mean this round is posted and another query follows; zero orders
                    // skips the post and ends the do-while.
                    goAgain = productOrders.Count() > 0;

                    if (goAgain)
                    {
                        var http = HttpConnectionHelper.GetHttpClient();
                        http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);

                        var result = http.PostAsJsonAsync($"api/documents/productOrder", productOrders).Result;

                        var resultjson = result.Content.ReadAsStringAsync();

                        if (!result.IsSuccessStatusCode)
                        {
                            // Only 400 and 500 responses get the body in the logged message, but
                            // the exception below carries the body in every failure case.
                            if (result.StatusCode == System.Net.HttpStatusCode.BadRequest || result.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                            {
                                syncResult.IsSuccess = false;
                                syncResult.Message?.AppendLine($"Process {nameof(ProductOrder)} documents failed: " + $"{result.StatusCode}" + $". Call: {resultjson.Result}");
                                SyncLogManager.Error($"Process {nameof(ProductOrder)} documents failed: " + $"{result.StatusCode}" + $". Call: {resultjson.Result}");
                            }
                            else
                            {
                                syncResult.IsSuccess = false;
                                syncResult.Message?.AppendLine($"Process {nameof(ProductOrder)} documents failed: " + $"{result.StatusCode}");
                                SyncLogManager.Error($"Process {nameof(ProductOrder)} documents failed: " + $"{result.StatusCode}");
                            }

                            // Throwing skips the UPDATE, so orders in the rejected round stay
                            // unsynced.
                            throw new System.Exception($"{resultjson.Result}");
                        }

                        // Dapper runs this UPDATE once per order in the sequence, binding each
                        // order's ProductOrderGuid; if three orders were returned, three updates
                        // run before the next query.
                        connection.Execute(@"UPDATE Doc.Header SET IsSynced = 1 WHERE ProductOrderGuid = @ProductOrderGuid", productOrders);

                        syncResult.Message?.AppendLine($"Process {nameof(ProductOrder)} documents Successfully Synced: {productOrders.Count()}");
                        SyncLogManager.Info($"Process {nameof(ProductOrder)} documents Successfully Synced: {productOrders.Count()}");
                    }

                } while (goAgain);

                return syncResult;
            }
        }
    }
}
