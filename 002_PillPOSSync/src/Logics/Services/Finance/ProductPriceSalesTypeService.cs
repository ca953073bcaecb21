/*
 * Pulls product price sales types from a web API into the local database page by page, resuming
 * from the highest locally stored row version. Syncronize tags syncResult and calls InternalGet,
 * which loops through three steps: read the local maximum with GetMaxRowVersion, request rows
 * after it, and hand any returned rows to InsertOrUpdateObjects. A non-success HTTP response
 * becomes an exception that Syncronize catches.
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
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;

namespace Pill.POS.Sync.Logics.Services.Finance
{
    /// <summary>
    /// Ürün Satış Fiyatı Tipi Servisi
    /// </summary>
    public class ProductPriceSalesTypeService : BaseSyncService<ProductPriceSalesType>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProductPriceSalesTypeService(string token) : base(token)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                syncResult.ServiceType = ObjectHelper.GetValue(nameof(ProductPriceSalesTypeService));

                return InternalGet();
            }
            catch (Exception ex)
            {
                // Also catches the exception InternalGet throws for a non-success response, so
                // that failure leaves two message lines, one from each place.
                syncResult.IsSuccess = false;
                syncResult.Message?.AppendLine(ObjectHelper.GetValue(nameof(ProductPriceSalesTypeService) + "_7") + ExceptionHelper.GetErrorMessage(ex));
                SyncLogManager.Error(ObjectHelper.GetValue(nameof(ProductPriceSalesTypeService) + "_8") + ExceptionHelper.GetErrorMessage(ex));
                return syncResult;
            }
        }

        /// <summary>
        /// The loop ends when a page comes back empty; each request starts from a freshly read
        /// maximum, so pages advance only if the rows just saved raise the stored row version.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override SyncResult InternalGet()
        {
            bool hasResult;
            do
            {
                // If the procedure returns no row, QueryFirstOrDefault<long> yields 0, so the
                // first request on an empty table asks from version 0.
                long maxProductPriceSalesTypeRowVersionBinary = GetMaxRowVersion();

                // The URL is the text under key _1, then the number, then the text under key _2;
                // with a maximum of 1500 the middle part is the string 1500.
                var getProductPriceSalesTypeResult = GetRequestToApi(ObjectHelper.GetValue(nameof(ProductPriceSalesTypeService) + "_1") + maxProductPriceSalesTypeRowVersionBinary.ToString() + ObjectHelper.GetValue(nameof(ProductPriceSalesTypeService) + "_2"));

                if (!getProductPriceSalesTypeResult.IsSuccessStatusCode)
                {
                    // The error body is read here so it can go into both the message and the
                    // thrown exception's text.
                    var resultString = getProductPriceSalesTypeResult.Content.ReadAsStringAsync().Result;
                    syncResult.IsSuccess = false;
                    syncResult.Message?.AppendLine(string.Format(ObjectHelper.GetValue(nameof(ProductPriceSalesTypeService) + "_9"), getProductPriceSalesTypeResult.StatusCode) + ObjectHelper.GetValue(ObjectHelper.LogMessage.Total) + resultString);
                    throw new Exception(string.Format(ObjectHelper.GetValue(nameof(ProductPriceSalesTypeService) + "_9"), getProductPriceSalesTypeResult.StatusCode) + ObjectHelper.GetValue(ObjectHelper.LogMessage.Total) + resultString);
                }

                var productPriceSalesTypeResult = JsonConvert.DeserializeObject<List<ProductPriceSalesType>>(getProductPriceSalesTypeResult.Content.ReadAsStringAsync().Result);

                // A page of 20 rows sets hasResult true and triggers another round; an empty page
                // of 0 rows stops the loop after logging the count.
                hasResult = productPriceSalesTypeResult.Count > 0;

                SyncLogManager.Info(string.Format(ObjectHelper.GetValue(nameof(ProductPriceSalesTypeService) + "_10"), maxProductPriceSalesTypeRowVersionBinary, productPriceSalesTypeResult.Count));

                syncResult.Message?.AppendLine(string.Format(ObjectHelper.GetValue(nameof(ProductPriceSalesTypeService) + "_11"), maxProductPriceSalesTypeRowVersionBinary, productPriceSalesTypeResult.Count));

                if (productPriceSalesTypeResult.Count > 0)
                {
                    InsertOrUpdateObjects(productPriceSalesTypeResult);
                }

                // Set after every completed page, overwriting any earlier IsSuccess value on
                // syncResult.
                syncResult.IsSuccess = true;
            } while (hasResult);
            return syncResult;
        }

        /// <summary>
        /// Runs the stored procedure named under key _5 on a fresh connection and returns its first
        /// column as a long.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override long GetMaxRowVersion()
        {
            using (var cnn = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                return cnn.QueryFirstOrDefault<long>(sql: ObjectHelper.GetValue(nameof(ProductPriceSalesTypeService) + "_5"), commandType: CommandType.StoredProcedure);
            }
        }

        /// <summary>
        /// Executes the statement under key _3 once per item, as separate commands with the item's
        /// properties as parameters and no transaction, so rows written before a failure stay
        /// written.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InsertOrUpdateObjects(IEnumerable<ProductPriceSalesType> objects)
        {
            SyncLogManager.Info(ObjectHelper.GetValue(nameof(ProductPriceSalesTypeService) + "_4"));
            syncResult.Message?.AppendLine(ObjectHelper.GetValue(nameof(ProductPriceSalesTypeService) + "_4"));

            using (var cnn = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                foreach (var item in objects)
                {
                    cnn.Execute(sql: ObjectHelper.GetValue(nameof(ProductPriceSalesTypeService) + "_3"), param: item);
                }

                SyncLogManager.Info(string.Format(ObjectHelper.GetValue(nameof(ProductPriceSalesTypeService) + "_6"), objects.ToList().Count()));

                // The whole page is serialised into the message, so the message grows with every
                // row received.
                syncResult.Message?.AppendLine(JsonConvert.SerializeObject(objects));
            }
        }
    }
}
