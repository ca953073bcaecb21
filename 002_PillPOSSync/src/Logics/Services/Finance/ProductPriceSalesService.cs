/*
 * Sends locally stored product price sales documents to a web API in batches, but only when a
 * business-partner check query finds a row. Syncronize tags the inherited syncResult, runs the
 * IsGalvoNo gate and then calls InternalPostDocument. That method re-queries pending documents,
 * attaches condition rows to each one, posts each batch as JSON with the bearer token, and runs a
 * follow-up statement for every posted row. Any exception, including the one raised for a rejected
 * post, ends in Syncronize's catch as a failed syncResult.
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
    public class ProductPriceSalesService : BaseDocumentSyncService<ProductPriceSales>
    {
        /// <summary>
        /// The token goes to the base class and comes back through Token as the bearer credential
        /// on each post.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProductPriceSalesService(string token) : base(token)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Managers.Models.SyncResult Syncronize(Managers.Models.SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = ObjectHelper.GetValue(nameof(ProductPriceSalesService));

                // When the gate query returns no row, nothing is posted and syncResult comes back
                // with whatever IsSuccess it already held, because this path does not set it.
                if (!IsGalvoNo())
                {
                    return syncResult;
                }

                return InternalPostDocument();
            }
            catch (Exception ex)
            {
                // Reached for a failure in the gate query or in InternalPostDocument; after a
                // rejected post the message already holds one error line, so this adds a second.
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine(ObjectHelper.GetValue(nameof(ProductPriceSalesService) + "_8") + ExceptionHelper.GetErrorMessage(ex));
                SyncLogManager.Error(ObjectHelper.GetValue(nameof(ProductPriceSalesService) + "_9") + ExceptionHelper.GetErrorMessage(ex));
                return syncResult;
            }
        }

        /// <summary>
        /// Returns true when the SQL stored under key _1 yields at least one row;
        /// QueryFirstOrDefault gives null for an empty result, which maps to false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsGalvoNo()
        {
            using (var cnn = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                var businessPartner = cnn.QueryFirstOrDefault<Model.Organization.BusinessPartner>(ObjectHelper.GetValue(nameof(ProductPriceSalesService) + "_1"));

                return businessPartner != null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsElveRex()
        {
            using (var cnn = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                var businessPartner = cnn.QueryFirstOrDefault<Model.Organization.BusinessPartner>(ObjectHelper.GetValue(nameof(ProductPriceSalesService) + "_2"));

                return businessPartner != null;
            }
        }

        /// <summary>
        /// The pending-documents query runs again after each batch, so the loop ends only once the
        /// statement under key _7 makes posted rows drop out of that query; otherwise the same
        /// batch would be sent again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override Managers.Models.SyncResult InternalPostDocument()
        {
            using (var cnn = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                bool hasResult;

                do
                {
                    // buffered: true loads the rows into a list, so the repeated Count() calls and
                    // the post below reuse the same objects instead of re-running the query.
                    var result = cnn.Query<ProductPriceSales>(sql: ObjectHelper.GetValue(nameof(ProductPriceSalesService) + "_3"), commandType: System.Data.CommandType.Text, buffered: true);

                    foreach (ProductPriceSales productPriceSales in result)
                    {
                        // Conditions are loaded only for documents whose GcRecord is empty; a
                        // document with a GcRecord value is posted with a ConditionList this loop
                        // never sets.
                        if (!productPriceSales.GcRecord.HasValue)
                        {
                            productPriceSales.ConditionList = cnn.Query<ProductPriceSalesCondition>(sql: ObjectHelper.GetValue(nameof(ProductPriceSalesService) + "_4"), param: new { DocumentGuid = productPriceSales.ProductPriceSalesGuid }).ToList();
                        }
                    }

                    hasResult = result != null ? result.Count() > 0 : false;

                    if (hasResult)
                    {
                        var httpClient = HttpConnectionHelper.GetHttpClient();
                        // A client is fetched and its Authorization header set for every batch, so
                        // each post carries the current Token.
                        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
                        SyncLogManager.Info(string.Format(ObjectHelper.GetValue(ObjectHelper.LogMessage.SendingRows), ObjectHelper.GetValue(nameof(ProductPriceSalesService) + "_10"), result.Count()));
                        syncResult.Message?.AppendLine(string.Format(ObjectHelper.GetValue(ObjectHelper.LogMessage.SendingRows), ObjectHelper.GetValue(nameof(ProductPriceSalesService) + "_10"), result.Count()));
                        var postDocumentResult = httpClient.PostAsJsonAsync<IEnumerable<ProductPriceSales>>(ObjectHelper.GetValue(nameof(ProductPriceSalesService) + "_5"), result).Result;

                        // This read is awaited through .Result only on the failure path; a
                        // successful batch never waits on it.
                        var resultJson = postDocumentResult.Content.ReadAsStringAsync();

                        if (!postDocumentResult.IsSuccessStatusCode)
                        {
                            // For 400 and 500 the response body goes into the message and the log;
                            // any other failure code records only the status.
                            if (postDocumentResult.StatusCode == HttpStatusCode.BadRequest || postDocumentResult.StatusCode == HttpStatusCode.InternalServerError)
                            {
                                syncResult.IsSuccess = false;
                                syncResult.Message?.AppendLine(ObjectHelper.GetValue(nameof(ProductPriceSalesService) + "_6") + string.Format(ObjectHelper.GetValue(ObjectHelper.LogMessage.ErrorStatusCodeValue), postDocumentResult.StatusCode) + ObjectHelper.GetValue(ObjectHelper.LogMessage.ResultContent) + resultJson.Result);
                                SyncLogManager.Error(ObjectHelper.GetValue(nameof(ProductPriceSalesService) + "_6") + string.Format(ObjectHelper.GetValue(ObjectHelper.LogMessage.ErrorStatusCodeValue), postDocumentResult.StatusCode) + ObjectHelper.GetValue(ObjectHelper.LogMessage.ResultContent) + resultJson.Result);
                            }
                            else
                            {
                                syncResult.IsSuccess = false;
                                syncResult.Message?.AppendLine(ObjectHelper.GetValue(nameof(ProductPriceSalesService) + "_6") + string.Format(ObjectHelper.GetValue(ObjectHelper.LogMessage.ErrorStatusCodeValue), postDocumentResult.StatusCode));
                                SyncLogManager.Error(ObjectHelper.GetValue(nameof(ProductPriceSalesService) + "_6") + string.Format(ObjectHelper.GetValue(ObjectHelper.LogMessage.ErrorStatusCodeValue), postDocumentResult.StatusCode));
                            }

                            // Throwing skips the statement under key _7, so the batch stays
                            // pending for a later sync; Syncronize catches this exception.
                            throw new Exception(resultJson.Result);
                        }

                        // Because result is a sequence, Dapper runs this statement once per posted
                        // document and binds that document's properties as parameters.
                        cnn.Execute(sql: ObjectHelper.GetValue(nameof(ProductPriceSalesService) + "_7"), param: result);
                        syncResult.Message?.AppendLine(ObjectHelper.GetValue(ObjectHelper.LogMessage.SendedToWebApi));
                        SyncLogManager.Info(ObjectHelper.GetValue(ObjectHelper.LogMessage.SendedToWebApi));
                    }
                } while (hasResult);

                return syncResult;
            }
        }
    }
}
