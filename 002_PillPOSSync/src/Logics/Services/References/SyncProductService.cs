/*
 * Synchronizes products in both directions between the local database and the ERP API. Syncronize
 * first runs InternalPostDocument, which sends batches of locally pending products and sets each
 * accepted product's local RowVersion to 0. It then runs InternalGet, which pulls products newer
 * than the local maximum row version and writes them through InsertOrUpdateObjects. That write
 * upserts each product, replaces its sales prices and their conditions when the server sends
 * prices, and copies the server's row version onto the local row. Failures from either phase land
 * in Syncronize's catch and are recorded in the shared syncResult.
 */
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model.References;
using Pill.POS.Sync.Logics.Services.Abstracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;

namespace Pill.POS.Sync.Logics.Services.References
{
    public class SyncProductService : BaseDocumentSyncService<Model.References.Product>
    {
        /// <summary>
        /// Static, so every SyncProductService in the process shares one lock object. Only the
        /// batch write in InternalGet takes it; posting and reading the maximum row version run
        /// outside it.
        /// </summary>
        private static readonly object locker = new object();

        /// <summary>
        /// The base class keeps the token, and InternalPostDocument reads it back as Token for the
        /// bearer header.
        /// </summary>
        public SyncProductService(string token) : base(token)
        {
        }

        /// <summary>
        /// Posting runs before pulling. An exception while posting jumps straight to the catch, so
        /// the pull is skipped for that run.
        /// </summary>
        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = Model.Enums.ServiceType.Product;

                InternalPostDocument();

                InternalGet();

                // IsSuccess here reflects the pull, which sets it to true after each batch it
                // handles without error.
                return syncResult;
            }
            catch (Exception ex)
            {
                // The error is recorded rather than rethrown, so the caller learns of failure only
                // through IsSuccess and Message.
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine("Service Product Error:" + ExceptionHelper.GetErrorMessage(ex));
                SyncLogManager.Error("Service Error:" + ExceptionHelper.GetErrorMessage(ex));
                return syncResult;
            }
        }

        protected override SyncResult InternalGet()
        {
            var rowVersion = 0L;
            bool hasMore;

            do
            {
                // Read again each pass. The request carries no paging values, so the next pass
                // asks for newer rows only through the maximum the table holds after the last
                // batch was written.
                rowVersion = GetMaxRowVersion();

                // Only minVerion is sent, so the batch size is whatever the API returns. A local
                // maximum of 0 gives erp/Product/Sync?minVerion=0.
                var response = GetRequestToApi("erp/Product/Sync?minVerion=" + rowVersion.ToString());

                if (!response.IsSuccessStatusCode)
                {
                    // The body is read with a blocking .Result so the server's text ends up in
                    // both Message and the exception.
                    var responseJson = response.Content.ReadAsStringAsync().Result;
                    syncResult.IsSuccess = false;
                    syncResult.Message?.AppendLine("Bad Request Error: " + string.Format("{0}", response.StatusCode) + "\n" + responseJson);
                    throw new Exception("Bad Request Error: " + string.Format("{0}", response.StatusCode) + "\n" + responseJson);
                }

                var objects = JsonConvert.DeserializeObject<List<Product>>(response.Content.ReadAsStringAsync().Result);

                // A non-empty batch means another pass; an empty one ends the loop.
                hasMore = objects.Count > 0;

                // The number logged first is the row version used for the request, not a count.
                SyncLogManager.Info($"{rowVersion} inserted or updated. count: {objects.Count}");
                syncResult.Message?.AppendLine($"{rowVersion} inserted or updated. count: {objects.Count}");

                if (objects.Count > 0)
                {
                    // The lock is held for the whole batch. Two service instances in the same
                    // process therefore cannot interleave their deletes and inserts of price rows.
                    lock (locker)
                    {
                        InsertOrUpdateObjects(objects);
                    }
                }

                syncResult.IsSuccess = true;
            }
            while (hasMore);

            return syncResult;
        }

        protected override long GetMaxRowVersion()
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // QueryFirstOrDefault<long> returns 0 when no row comes back, which makes the pull
                // start from version 0.
                return connection.QueryFirstOrDefault<long>("erp.ProductMaxRowVersion", commandType: CommandType.StoredProcedure);
            }
        }

        /// <summary>
        /// Writes one batch on a single open connection, in a fixed order for each product: upsert
        /// the product, replace its prices if any were sent, then stamp its row version. For
        /// example, a product with 2 price rows of 3 conditions each costs 11 commands: 1 upsert, 1
        /// delete batch, 2 price inserts, 6 condition inserts and 1 update.
        /// </summary>
        protected override void InsertOrUpdateObjects(IEnumerable<Product> objects)
        {
            SyncLogManager.Info("Product Insert or Update Started");
            syncResult.Message?.AppendLine("Product Insert or Update Started");
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                foreach (var product in objects)
                {
                    // Dapper maps the product's public properties to the upsert procedure's
                    // parameters.
                    connection.Execute(sql: @"[Logic].[UpsertProduct]", param: product);

                    // Prices are touched only when the server sends at least one price row. A null
                    // or empty list leaves the product's existing local prices and conditions in
                    // place.
                    if (product.ProductPriceSalesList != null && product.ProductPriceSalesList.Count() > 0)
                    {
                        // Both deletes run as one batch keyed on ProductGuid, clearing every
                        // stored price row and condition for the product. Without this, the
                        // inserts below would add to the old rows instead of replacing them.
                        connection.Execute("DELETE FROM [erp].[ProductPriceSales] WHERE [ProductGuid] = @ProductGuid; DELETE [erp].[ProductPriceSalesCondition] WHERE [ProductGuid] = @ProductGuid", new { product.ProductGuid });

                        foreach (var productPriceSales in product.ProductPriceSalesList)
                        {
                            // Each @ name binds to the property of the same name on the price
                            // object. A name with no matching property is not supplied as a
                            // parameter, and SQL Server then rejects the statement.
                            connection.Execute(sql: @"INSERT INTO [erp].[ProductPriceSales]
                                                                         ([DefinitionGuid]
                                                                         ,[ProductGuid]
                                                                         ,[Discount]
                                                                         ,[EffectiveDate]
                                                                         ,[IsLastPrice]
                                                                         ,[ProfitMargin]
                                                                         ,[SaledUnitOfMeasureGuid]
                                                                         ,[SalesPrice]
                                                                         ,[VatRate]
                                                                         ,[CampaignGuid]
                                                                         ,[CampaignHeadGuid]
                                                                         ,[PriceGrpGuid]
                                                                         ,[ProductPriceSalesConditionGuid]
                                                                         ,[RowVersion]
                                                                         ,[CreatedBy]
                                                                         ,[CreatedDate]
                                                                         ,[DeletedBy]
                                                                         ,[DeletedDate]
                                                                         ,[RecordStatus]
                                                                         ,[UpdatedBy]
                                                                         ,[UpdatedDate]
                                                                         ,[CashDiscountAmount]
                                                                         ,[CorporationBounceAmount]
                                                                         ,[CRMDiscount]
                                                                         ,[CustomerGroupTargetBounceAmount]
                                                                         ,[CustomerGroupVolumeTargetBounceAmount]
                                                                         ,[MaxDiscount]
                                                                         ,[MaxSaleQuantity]
                                                                         ,[MinSaleQuantity]
                                                                         ,[ProductPriceSalesLevelInTime]
                                                                         ,[RecordDetailsGuid]
                                                                         ,[SalesProgramBounceAmount])
                                                                 VALUES
                                                                          (@DefinitionGuid                                       
                                                                             ,@ProductGuid                                           
                                                                             ,@Discount                                              
                                                                             ,@EffectiveDate                                         
                                                                             ,@IsLastPrice                                           
                                                                             ,@ProfitMargin                                          
                                                                             ,@SaledUnitOfMeasureGuid                                
                                                                             ,@SalesPrice                                            
                                                                             ,@VatRate                                               
                                                                             ,@CampaignGuid                                          
                                                                             ,@CampaignHeadGuid                                      
                                                                             ,@PriceGrpGuid                                          
                                                                             ,@ProductPriceSalesConditionGuid                        
                                                                             ,@RowVersion                                            
                                                                             ,@CreatedBy                                             
                                                                             ,@CreatedDate                                           
                                                                             ,@DeletedBy                                             
                                                                             ,@DeletedDate                                           
                                                                             ,@RecordStatus                                          
                                                                             ,@UpdatedBy                                             
                                                                             ,@UpdatedDate                                           
                                                                             ,@CashDiscountAmount                                    
                                                                             ,@CorporationBounceAmount                               
                                                                             ,@CRMDiscount                                           
                                                                             ,@CustomerGroupTargetBounceAmount                       
                                                                             ,@CustomerGroupVolumeTargetBounceAmount                 
                                                                             ,@MaxDiscount                                           
                                                                             ,@MaxSaleQuantity                                       
                                                                             ,@MinSaleQuantity                                       
                                                                             ,@ProductPriceSalesLevelInTime                          
                                                                             ,@RecordDetailsGuid                                     
                                                                             ,@SalesProgramBounceAmount)", param: productPriceSales);

                            // ConditionList is enumerated with no null check, so every price row
                            // must arrive with a list, possibly empty. A null list throws, and the
                            // exception ends the sync in Syncronize's catch.
                            foreach (var productPriceSalesCondition in productPriceSales.ConditionList)
                            {
                                // ProductGuid and ProductPriceSalesConditionGuid come from the
                                // condition object itself, not from the parent product or price
                                // row.
                                connection.Execute(sql: @"INSERT INTO [erp].[ProductPriceSalesCondition] 
                                                                                   ([AreaGuid]
                                                                                   ,[BranchGuid]
                                                                                   ,[CampaignGuid]
                                                                                   ,[CorporationGuid]
                                                                                   ,[GroupPriceGuid]
                                                                                   ,[LevelInTimeGuid]
                                                                                   ,[ProductGuid]
                                                                                   ,[RecordStatus]
                                                                                   ,[RoleGuid]
                                                                                   ,[CreatedBy]
                                                                                   ,[CreatedDate]
                                                                                   ,[DeletedBy]
                                                                                   ,[DeletedDate]
                                                                                   ,[UpdatedBy]
                                                                                   ,[UpdatedDate]
                                                                                   ,[ProductPriceSalesConditionGuid]
                                                                                   ,[RowVersion])
                                                                            VALUES
                                                                                   (@AreaGuid                     
                                                                                   ,@BranchGuid                 
                                                                                   ,@CampaignGuid               
                                                                                   ,@CorporationGuid            
                                                                                   ,@GroupPriceGuid             
                                                                                   ,@LevelInTimeGuid            
                                                                                   ,@ProductGuid                
                                                                                   ,@RecordStatus               
                                                                                   ,@RoleGuid                   
                                                                                   ,@CreatedBy                    
                                                                                   ,@CreatedDate                  
                                                                                   ,@DeletedBy                    
                                                                                   ,@DeletedDate                  
                                                                                   ,@UpdatedBy                    
                                                                                   ,@UpdatedDate                  
                                                                                   ,@ProductPriceSalesConditionGuid
                                                                                   ,@RowVersion)", param: productPriceSalesCondition);
                            }
                        }
                    }

                    // Runs for every product, whether or not prices were replaced. It copies the
                    // server's RowVersionValue into the local RowVersion column. The next pull
                    // pass reads its starting version from the database again through
                    // GetMaxRowVersion.
                    connection.Execute("UPDATE [erp].[Product] SET [RowVersion] = @RowVersionValue WHERE [ProductGuid] = @ProductGuid", new { product.RowVersionValue, product.ProductGuid });
                }

                // Count() here enumerates the input again. The whole batch is then appended to
                // Message as JSON.
                SyncLogManager.Info($"Product Insert or Update Completed. Count: {objects.ToList().Count()}");
                syncResult.Message?.AppendLine(JsonConvert.SerializeObject(objects));
            }
        }

        /// <summary>
        /// Pushes locally pending products to the API in repeated batches over one connection that
        /// stays open for every pass. Each pass queries, posts and resets before querying again.
        /// </summary>
        protected override SyncResult InternalPostDocument()
        {
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                bool hasMore;

                do
                {
                    // The database decides which products are pending. Example: 25 rows here
                    // become one POST of 25 items followed by 25 reset updates.
                    var objects = connection.Query<Product>(sql: "[erp].[GetProductToSend]").ToList();

                    hasMore = objects.Count > 0;

                    SyncLogManager.Info($"Product Post Count: {objects.Count}");
                    syncResult.Message?.AppendLine($"Product Post Count: {objects.Count}");

                    // An empty batch returns at once. So hasMore is true whenever the while test
                    // runs, and the loop leaves only through this return or an exception.
                    if (objects.Count == 0) return syncResult;

                    // The client gets the base class's Token as a bearer header before the post.
                    var http = HttpConnectionHelper.GetHttpClient();
                    http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
                    // The whole batch is posted as one JSON array, and the call blocks on .Result
                    // until the server answers.
                    HttpResponseMessage response = http.PostAsJsonAsync("erp/Product/Sync", objects).Result;
                    if (!response.IsSuccessStatusCode)
                    {
                        // OnBadRequestError always throws. After a rejected post, none of that
                        // batch is reset, and the exception carries up to Syncronize, skipping the
                        // pull.
                        OnBadRequestError(response);
                    }

                    SyncLogManager.Info($"{objects.Count} posted.");
                    syncResult.Message?.AppendLine($"{objects.Count} posted.");

                    // The reset runs only after the server accepted the batch. It issues one
                    // UPDATE per posted product, setting its local RowVersion to 0, before the
                    // next query pass.
                    objects.ForEach(product =>
                    {
                        connection.Execute(sql: @"UPDATE [erp].[Product] SET [RowVersion] = 0 WHERE [ProductGuid] = @ProductGuid", param: new { product.ProductGuid });
                    });
                }
                while (hasMore);
            }

            return syncResult;
        }

        /// <summary>
        /// Records the HTTP status and response body in syncResult and the error log, then throws
        /// an exception with the same text. Code after a call to it runs only when the response was
        /// successful.
        /// </summary>
        private void OnBadRequestError(HttpResponseMessage response)
        {
            // The body is read once as a task and its Result is used three times. The first
            // .Result blocks until the content has been read.
            var responseJson = response.Content.ReadAsStringAsync();
            syncResult.IsSuccess = false;
            syncResult.Message?.AppendLine("Bad Request Error: " + string.Format("{0}", response.StatusCode) + "\n" + responseJson.Result);
            SyncLogManager.Error("Bad Request Error: " + string.Format("{0}", response.StatusCode) + "\n" + responseJson.Result);
            throw new Exception("Bad Request Error: " + string.Format("{0}", response.StatusCode) + "\n" + responseJson.Result);
        }
    }
}
