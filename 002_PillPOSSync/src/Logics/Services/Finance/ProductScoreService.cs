/*
 * Keeps the Product_Score table in step with the sync API in both directions. Syncronize first
 * pushes every unsent, non-error local row in one batch and marks the batch sent. It then pulls
 * changes page by page: each request carries the highest RowVersion stored locally, and each
 * returned score is written with an INSERT followed by an UPDATE keyed on ProductID. The pull ends
 * when the API returns an empty list. Both phases share the inherited syncResult. Any exception,
 * including a failed HTTP call, is caught in Syncronize, so a failed push skips the pull for that
 * run.
 */
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model.Finance;
using Pill.POS.Sync.Logics.Services.Abstracts;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Pill.POS.Sync.Logics.Services.Finance
{
    public class ProductScoreService : BaseDocumentSyncService<ProductScore>
    {
        public ProductScoreService(string token) : base(token)
        {

        }

        /// <summary>
        /// Order matters here: InternalPostDocument runs before InternalGet, so an exception while
        /// posting leaves the pull undone until the next call.
        /// </summary>
        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = "Product_Score";

                InternalPostDocument();
                InternalGet();

                return syncResult;
            }
            catch (Exception ex)
            {
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine("Hata oluştu! " + ExceptionHelper.GetErrorMessage(ex));
                SyncLogManager.Error("Hata oluştu! " + ExceptionHelper.GetErrorMessage(ex));
                return syncResult;
            }
        }

        /// <summary>
        /// Paging depends on the saved rows raising MAX(RowVersion). For example, with a local
        /// maximum of 0 the request goes to api/sync/Product_Score/0. If the API returns rows with
        /// RowVersion up to 12, they are stored and the next request goes to
        /// api/sync/Product_Score/12. This repeats until a page comes back empty.
        /// </summary>
        protected override SyncResult InternalGet()
        {
            bool hasDocument;
            do
            {
                var rowVersion = GetMaxRowVersion();
                syncResult.Message?.AppendLine("API'den Ürünler Çekiliyor...");
                SyncLogManager.Info($"API'den Ürünler Çekiliyor...");
                var apiResult = GetDocumentsFromApi($"api/sync/Product_Score/{rowVersion}");

                // A non-success status throws out of the loop. Pages already saved stay saved, and
                // the next run resumes from their RowVersion.
                if (!apiResult.IsSuccessStatusCode)
                {
                    syncResult.IsSuccess = false;
                    syncResult.Message?.AppendLine($"API Service: Product_Score , Hatalı Response: {apiResult.StatusCode} API Service: Product_Score, Hatalı Response: {apiResult.StatusCode} {Environment.NewLine}" + apiResult.Content.ReadAsStringAsync().Result);
                    throw new Exception($"API Service: Product_Score , Hatalı Response: {apiResult.StatusCode} API Service: Product_Score, Hatalı Response: {apiResult.StatusCode} {Environment.NewLine}" + apiResult.Content.ReadAsStringAsync().Result);
                }

                // The response body is read again here, and only a success response reaches this
                // point.
                var productScores = JsonConvert.DeserializeObject<List<ProductScore>>(apiResult.Content.ReadAsStringAsync().Result);
                hasDocument = productScores.Count > 0;
                SyncLogManager.Info($"API'den Ürünler Çekiliyor RowVersion {rowVersion} Data Count {productScores.Count}");

                syncResult.Message?.AppendLine($"API'den Ürünler Çekiliyor RowVersion {rowVersion} Data Count {productScores.Count}");
                if (productScores.Count > 0)
                {
                    InsertOrUpdateObjects(productScores);
                }
            } while (hasDocument);

            return syncResult;
        }

        /// <summary>
        /// ISNULL turns an empty table into 0, so the first pull asks the API for everything after
        /// version 0.
        /// </summary>
        protected override long GetMaxRowVersion()
        {
            using (SqlConnection connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                return connection.QueryFirstOrDefault<long>("SELECT ISNULL(MAX(RowVersion),0) FROM Product_Score");
            }
        }

        /// <summary>
        /// Each score is first inserted and then updated. Each step opens its own connection, and
        /// no transaction joins the two.
        /// </summary>
        protected override void InsertOrUpdateObjects(IEnumerable<ProductScore> objects)
        {
            foreach (var productScore in objects)
            {
                InternalInsertOrUpdateDocumentHeader(productScore);
                UpdateDocumentIfSuccess(productScore);
            }
        }

        /// <summary>
        /// Binds ProductID from the object's ID property and also stores RowVersion, which
        /// GetMaxRowVersion reads to choose the next page. IsSent and IsError are not in the column
        /// list.
        /// </summary>
        protected override void InternalInsertOrUpdateDocumentHeader(ProductScore productScore)
        {
            using (SqlConnection connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                var query = @"INSERT INTO [dbo].[Product_Score] ([ProductID] ,[AnnualSales] ,[Northwest5]
                                        ,[North5] ,[Northeast5] ,[Metropol5] ,[Midwest5] ,[West5] ,[SouthWest5]
                                        ,[Mid5] ,[South5] ,[SouthEast5] ,[East5] ,[Mediterranean5]
                                        ,[Aegean5] ,[Blacksea5] ,[DynamicCategory] ,[StaticCategory] ,[StoreCount] ,[RowVersion])
		                        VALUES (@ID, @AnnualSales, @Northwest5, @North5, @Northeast5 ,@Metropol5, @Midwest5, @West5, @SouthWest5, 
                                        @Mid5, @South5, @SouthEast5, @East5, @Mediterranean5, @Aegean5, @Blacksea5, @DynamicCategory, 
                                        @StaticCategory, @StoreCount, @RowVersion)";

                connection.Execute(query, productScore);
                syncResult.Message?.AppendLine("Insert başarılı:");
                SyncLogManager.Info("API'den gelen Product_Score objeleri kaydediliyor");
            }
        }

        /// <summary>
        /// Writes the score columns back by ProductID. RowVersion is left untouched, so this step
        /// cannot move the paging point.
        /// </summary>
        protected override void UpdateDocumentIfSuccess(ProductScore productScore)
        {
            using (SqlConnection connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                var query = @"UPDATE [dbo].[Product_Score] SET AnnualSales = @AnnualSales, Northwest5 = @Northwest5, North5 = @North5 
                                , Northeast5 = @Northeast5, Metropol5 = @Metropol5, Midwest5 = @Midwest5, West5 = @West5
                                , SouthWest5 = @SouthWest5, Mid5 = @Mid5, South5 = @South5, SouthEast5 = @SouthEast5, East5 = @East5
                                , Mediterranean5 = @Mediterranean5, Aegean5 = @Aegean5, Blacksea5 = @Blacksea5, DynamicCategory = @DynamicCategory
                                , StaticCategory = @StaticCategory, StoreCount = @StoreCount WHERE ProductID = @ProductID";
                connection.Execute(query, productScore);
            }
        }

        /// <summary>
        /// Sends all pending rows in one POST per pass. After marking them, the do-while runs the
        /// query again, so rows that became pending during a pass go out in a later pass. The loop
        /// ends only when the query finds none.
        /// </summary>
        protected override SyncResult InternalPostDocument()
        {
            // This is logged before any row is read or posted.
            SyncLogManager.Info("Product_Score gönderildi.");

            using (SqlConnection connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                bool hasDocument;
                do
                {
                    // Unsent rows (IsSent 0 or null) that are not in error.
                    var query = $@"SELECT *  FROM Product_Score WITH (NOLOCK) WHERE (IsSent = 0 OR ISNULL(IsSent, 0) = 0) AND ISNULL(IsError, 0) = 0";

                    var lstDocuments = connection.Query<ProductScore>(query, commandType: System.Data.CommandType.Text);

                    // Dapper's Query buffers by default, so lstDocuments is already a list and
                    // counting it again below does not re-run the SQL.
                    hasDocument = lstDocuments.Count() > 0;
                    if (hasDocument)
                    {
                        var httpClient = HttpConnectionHelper.GetHttpClient();
                        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", Token);
                        SyncLogManager.Info($"API'ye Product_Score Post ediliyor. Dok. Sayısı: {lstDocuments.Count()} ");
                        syncResult.Message?.AppendLine($"API'ye Product_Score Post ediliyor. Dok. Sayısı: {lstDocuments.Count()} ");

                        var apiResult = httpClient.PostAsJsonAsync("api/Sync/Product_Score", lstDocuments).Result;
                        var detailStr = apiResult.Content.ReadAsStringAsync();

                        // On failure no row is marked sent. The exception, carrying the response
                        // body, ends this loop and also skips the later pull in Syncronize.
                        if (apiResult.IsSuccessStatusCode == false)
                        {
                            if (apiResult.StatusCode == HttpStatusCode.BadRequest || apiResult.StatusCode == HttpStatusCode.InternalServerError)
                            {
                                syncResult.IsSuccess = false;
                                syncResult.Message?.AppendLine($"API'den Hata dönüyor, Status Code: {string.Format("{0}", apiResult.StatusCode)} {Environment.NewLine}" + detailStr.Result);
                                SyncLogManager.Error($"API'den Hata dönüyor, Status Code: {string.Format("{0}", apiResult.StatusCode)} {Environment.NewLine}" + detailStr.Result);
                            }
                            else
                            {
                                syncResult.IsSuccess = false;
                                syncResult.Message?.AppendLine($"API'den Hata dönüyor, Status Code: {string.Format("{0}", apiResult.StatusCode)}");
                                SyncLogManager.Error($"API'den Hata dönüyor, Status Code: {string.Format("{0}", apiResult.StatusCode)}");
                            }

                            throw new Exception(detailStr.Result);
                        }

                        // Dapper runs this UPDATE once per element of lstDocuments, marking each
                        // row sent and writing its own values back by ProductID.
                        connection.Execute(@"UPDATE [dbo].[Product_Score] SET IsSent = 1, AnnualSales = @AnnualSales, Northwest5 = @Northwest5, North5 = @North5 
                                , Northeast5 = @Northeast5, Metropol5 = @Metropol5, Midwest5 = @Midwest5, West5 = @West5
                                , SouthWest5 = @SouthWest5, Mid5 = @Mid5, South5 = @South5, SouthEast5 = @SouthEast5, East5 = @East5
                                , Mediterranean5 = @Mediterranean5, Aegean5 = @Aegean5, Blacksea5 = @Blacksea5, DynamicCategory = @DynamicCategory
                                , StaticCategory = @StaticCategory, StoreCount = @StoreCount WHERE ProductID = @ProductID", lstDocuments);
                        // The loop now queries again. Only rows still having IsSent 0 or null and
                        // IsError 0 keep it running.
                        syncResult.Message?.AppendLine("Posting Success.");
                        SyncLogManager.Info("Posting Success.");
                    }
                } while (hasDocument == true);

                return syncResult;
            }
        }
    }
}
