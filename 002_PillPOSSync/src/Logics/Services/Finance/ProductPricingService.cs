/*
 * Sends pending product pricing documents from the local database to a web API in batches.
 * Syncronize tags the inherited syncResult and calls InternalPostDocument. That method re-runs the
 * pending query, posts each non-empty batch as JSON with the bearer token, and runs a follow-up
 * statement per posted row before querying again. A rejected post is logged and rethrown, and
 * Syncronize's catch turns it into a failed syncResult.
 */
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Model.Finance;
using Pill.POS.Sync.Logics.Services.Abstracts;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;

namespace Pill.POS.Sync.Logics.Services.Finance
{
    /// <summary>
    /// Ürün Fiyatlandırma Belge Servisi
    /// </summary>
    public class ProductPricingService : BaseDocumentSyncService<ProductPricing>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProductPricingService(string token) : base(token)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Managers.Models.SyncResult Syncronize(Managers.Models.SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = ObjectHelper.GetValue(nameof(ProductPricingService));
                return InternalPostDocument();
            }
            catch (Exception ex)
            {
                // Also receives the exception thrown for a rejected post, whose details were
                // already appended, so the message then holds two error lines.
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine(ObjectHelper.GetValue(nameof(ProductPricingService) + "_5") + ExceptionHelper.GetErrorMessage(ex));
                SyncLogManager.Error(ObjectHelper.GetValue(nameof(ProductPricingService) + "_6") + ExceptionHelper.GetErrorMessage(ex));
                return syncResult;
            }
        }

        /// <summary>
        /// The loop stops only when the query under key _1 returns nothing, so it ends only if the
        /// statement under key _4 takes posted rows out of that query's results.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override Managers.Models.SyncResult InternalPostDocument()
        {
            using (var cnn = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                bool hasResult;

                do
                {
                    // buffered: true loads the rows into a list, so the Count() calls and the post
                    // reuse the same objects without querying again.
                    var result = cnn.Query<ProductPricing>(sql: ObjectHelper.GetValue(nameof(ProductPricingService) + "_1"), commandType: System.Data.CommandType.Text, buffered: true);

                    // An empty list gives false, which ends the do-while after a single query with
                    // no post made.
                    hasResult = result != null ? result.Count() > 0 : false;

                    if (hasResult)
                    {
                        var httpClient = HttpConnectionHelper.GetHttpClient();
                        // The Authorization header is set again on the fetched client for every
                        // batch.
                        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
                        SyncLogManager.Info(string.Format(ObjectHelper.GetValue(ObjectHelper.LogMessage.SendingRows), ObjectHelper.GetValue(nameof(ProductPricingService) + "_7"), result.Count()));
                        syncResult.Message?.AppendLine(string.Format(ObjectHelper.GetValue(ObjectHelper.LogMessage.SendingRows), ObjectHelper.GetValue(nameof(ProductPricingService) + "_7"), result.Count()));
                        // .Result blocks the calling thread until the post completes; the batch is
                        // serialised as a JSON array of documents.
                        var postDocumentResult = httpClient.PostAsJsonAsync<IEnumerable<ProductPricing>>(ObjectHelper.GetValue(nameof(ProductPricingService) + "_2"), result).Result;

                        var resultJson = postDocumentResult.Content.ReadAsStringAsync();

                        if (!postDocumentResult.IsSuccessStatusCode)
                        {
                            // For 400 and 500 the response body goes into the message and the log;
                            // other failure codes record only the status.
                            if (postDocumentResult.StatusCode == HttpStatusCode.BadRequest || postDocumentResult.StatusCode == HttpStatusCode.InternalServerError)
                            {
                                syncResult.IsSuccess = false;
                                syncResult.Message?.AppendLine(ObjectHelper.GetValue(nameof(ProductPricingService) + "_3") + string.Format(ObjectHelper.GetValue(ObjectHelper.LogMessage.ErrorStatusCodeValue), postDocumentResult.StatusCode) + ObjectHelper.GetValue(ObjectHelper.LogMessage.ResultContent) + resultJson.Result);
                                SyncLogManager.Error(ObjectHelper.GetValue(nameof(ProductPricingService) + "_3") + string.Format(ObjectHelper.GetValue(ObjectHelper.LogMessage.ErrorStatusCodeValue), postDocumentResult.StatusCode) + ObjectHelper.GetValue(ObjectHelper.LogMessage.ResultContent) + resultJson.Result);
                            }
                            else
                            {
                                syncResult.IsSuccess = false;
                                syncResult.Message?.AppendLine(ObjectHelper.GetValue(nameof(ProductPricingService) + "_3") + string.Format(ObjectHelper.GetValue(ObjectHelper.LogMessage.ErrorStatusCodeValue), postDocumentResult.StatusCode));
                                SyncLogManager.Error(ObjectHelper.GetValue(nameof(ProductPricingService) + "_3") + string.Format(ObjectHelper.GetValue(ObjectHelper.LogMessage.ErrorStatusCodeValue), postDocumentResult.StatusCode));
                            }

                            // Throwing skips the statement under key _4, so these documents stay
                            // pending and are sent again on a later sync.
                            throw new Exception(resultJson.Result);
                        }

                        // Because result is a sequence, Dapper runs this statement once per posted
                        // document with that document's properties as parameters.
                        cnn.Execute(sql: ObjectHelper.GetValue(nameof(ProductPricingService) + "_4"), param: result);
                        syncResult.Message?.AppendLine(ObjectHelper.GetValue(ObjectHelper.LogMessage.SendedToWebApi));
                        SyncLogManager.Info(ObjectHelper.GetValue(ObjectHelper.LogMessage.SendedToWebApi));
                    }
                } while (hasResult);

                // Reached after the final empty query; IsSuccess is not set here, so a clean run
                // keeps whatever value syncResult already had.
                return syncResult;
            }
        }
    }
}
