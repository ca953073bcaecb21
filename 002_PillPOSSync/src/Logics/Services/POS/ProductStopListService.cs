/*
 * Copies ProductStopListItem records from the remote API into the local database page by page.
 * Syncronize records the sync group and a service type on the inherited syncResult. InternalGet
 * then loops: it reads a RowVersion cursor from the ProductStopListGroupDayItem table, requests up
 * to ten newer items in ascending RowVersion order, and stores them through one Dapper command run
 * per item. The loop ends on the first empty page. A non-success HTTP status is thrown and then
 * reported through OnSyncError.
 */
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model;
using Pill.POS.Sync.Logics.Services.Abstracts;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;

namespace Pill.POS.Sync.Logics.Services.POS
{
    /// <summary>
    /// ProductStopList data
    /// </summary>
    public class ProductStopListService : BaseSyncService<ProductStopListItem>
    {
        /// <summary>
        /// Service for API with data and response
        /// </summary>
        /// <param name="token">API token</param>
        public ProductStopListService(string token) : base(token) { }

        #region Overrides
        /// <summary>
        /// Syncronize data from API
        /// </summary>
        /// <param name="syncGroup">Sync group</param>
        /// <returns></returns>
        public override SyncResult Syncronize(SyncGroup syncGroup)
        {
            try
            {
                syncResult.Group = syncGroup;
                // The service type written here is the same string that PosNotificationService
                // uses.
                syncResult.ServiceType = "NotificationPOS";

                return InternalGet();
            }
            catch (Exception exception)
            {
                return OnSyncError(exception);
            }
        }

        /// <summary>
        /// Get data and synchronize
        /// </summary>
        /// <returns></returns>
        protected override SyncResult InternalGet()
        {
            bool executeNextPage;

            do
            {
                SyncLogManager.Info("Start synchronize");

                // Before each request, the cursor is read again from ProductStopListGroupDayItem,
                // so the next page moves forward only as that table's maximum RowVersion grows
                // after the previous insert.
                long maxRowVersion = GetMaxRowVersion();
                // The query uses OData options: $filter keeps rows above the cursor, $top caps the
                // page at ten, and $orderby returns them oldest first.
                HttpResponseMessage httpResponse = GetRequestToApi("ProductStopListItem?$filter=(RowVersion gt " + maxRowVersion.ToString() + ")&$top=10&$orderby=RowVersion asc");

                if (!httpResponse.IsSuccessStatusCode)
                {
                    // .Result blocks the thread until the body is read, and the body text becomes
                    // part of both the message and the thrown exception.
                    string errorMessage = httpResponse.Content.ReadAsStringAsync().Result;
                    syncResult.IsSuccess = false;
                    syncResult.Message?.AppendLine(string.Format("Error with status [{0}]", httpResponse.StatusCode) + ".\n" + errorMessage);
                    throw new Exception(string.Format("Error with status [{0}]", httpResponse.StatusCode) + ".\n" + errorMessage);
                }

                List<ProductStopListItem> productStopListItems = JsonConvert.DeserializeObject<List<ProductStopListItem>>(httpResponse.Content.ReadAsStringAsync().Result);

                // Example: if the API returns 3 items, they are stored and another request
                // follows; a page of 0 items ends the loop.
                executeNextPage = productStopListItems.Count > 0;
                SyncLogManager.Info(string.Format("Request sync, from row version {0}, posNotification {1}", maxRowVersion, productStopListItems.Count));
                syncResult.Message?.AppendLine(string.Format("Request sync, from row version {0}, posNotification {1}", maxRowVersion, productStopListItems.Count));

                if (productStopListItems.Count > 0)
                {
                    InsertOrUpdateObjects(productStopListItems);
                }

                syncResult.IsSuccess = true;
            } while (executeNextPage);

            return syncResult;
        }

        /// <summary>
        /// Get ProductStopList data base max row version
        /// </summary>
        /// <returns></returns>
        protected override long GetMaxRowVersion()
        {
            long maxRowVersion;
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // A NULL maximum from an empty table becomes 0 through the null-coalescing
                // operator.
                maxRowVersion = connection.QueryFirstOrDefault<long?>("select max(RowVersion) from ProductStopListGroupDayItem", null) ?? 0;
            }

            return maxRowVersion;
        }

        /// <summary>
        /// Insert or update ProductStopList data in database
        /// </summary>
        /// <param name="objects">list</param>
        protected override void InsertOrUpdateObjects(IEnumerable<ProductStopListItem> objects)
        {
            SyncLogManager.Info("Start insert objects.");
            syncResult.Message?.AppendLine("Start insert objects.");

            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // Passing the list makes Dapper execute the statement once per item on this one
                // connection.
                connection.Execute(SqlCommands.ProductStopListItem, objects);
                // ToList is called here only to count the items for the log line.
                SyncLogManager.Info(string.Format("Object synchronized {0}.", objects.ToList().Count()));
                syncResult.Message?.AppendLine(JsonConvert.SerializeObject(objects));
            }
        }

        /// <summary>
        /// Sync error
        /// </summary>
        /// <param name="exception"></param>
        /// <returns></returns>
        private SyncResult OnSyncError(Exception exception)
        {
            syncResult.IsSuccess = false;
            syncResult.Message?.AppendLine("Error:" + exception.GetErrorMessage());
            // The exception stops here: callers learn of the failure only through IsSuccess and
            // Message on the returned syncResult.
            SyncLogManager.Error("Error:" + exception.GetErrorMessage());
            return syncResult;
        }
        #endregion
    }
}
