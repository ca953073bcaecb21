/*
 * Pulls PosNotification records from the remote API in pages and stores them in the local
 * database. Syncronize tags the inherited syncResult and calls InternalGet. InternalGet repeatedly
 * reads the highest stored RowVersion, asks the API for the next ten rows above it in ascending
 * order, and writes them with one Dapper command run per row. Paging stops when a page comes back
 * empty. An HTTP error or any other exception ends the run with syncResult marked as failed.
 */
using Dapper;
using Newtonsoft.Json;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model.POS;
using Pill.POS.Sync.Logics.Services.Abstracts;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;

namespace Pill.POS.Sync.Logics.Services.POS
{
    /// <summary>
    /// Notification data
    /// </summary>
    public class PosNotificationService : BaseSyncService<PosNotification>
    {
        /// <summary>
        /// Service for API with data and response
        /// </summary>
        /// <param name="token">API token</param>
        public PosNotificationService(string token) : base(token) { }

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
                syncResult.ServiceType = "NotificationPOS";

                // Exceptions from InternalGet, including the one it throws on a non-success
                // status, land in the catch below instead of reaching the caller.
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

                // The cursor is read again from the database on every pass, so the loop advances
                // only because the rows inserted in the previous pass raise max(RowVersion).
                long maxRowVersion = GetMaxRowVersion();
                // Example: with a stored maximum of 40, the request asks for at most ten rows
                // whose RowVersion is above 40, oldest first; if rows 41 to 50 come back and are
                // stored, the next pass starts from 50.
                HttpResponseMessage httpResponse = GetRequestToApi("PosNotification?$filter=(RowVersion gt " + maxRowVersion.ToString() + ")&$top=10&$orderby=RowVersion asc");

                if (!httpResponse.IsSuccessStatusCode)
                {
                    string errorMessage = httpResponse.Content.ReadAsStringAsync().Result;
                    syncResult.IsSuccess = false;
                    syncResult.Message?.AppendLine(string.Format("Error with status [{0}]", httpResponse.StatusCode) + ".\n" + errorMessage);
                    // The error text is appended here and again by OnSyncError after this throw is
                    // caught, so a failed request is recorded twice in Message.
                    throw new Exception(string.Format("Error with status [{0}]", httpResponse.StatusCode) + ".\n" + errorMessage);
                }

                List<PosNotification> posNotificationList = JsonConvert.DeserializeObject<List<PosNotification>>(httpResponse.Content.ReadAsStringAsync().Result);

                // An empty page ends the loop after this pass, and IsSuccess is still set to true
                // for that final pass.
                executeNextPage = posNotificationList.Count > 0;
                SyncLogManager.Info(string.Format("Request sync, from row version {0}, posNotification {1}", maxRowVersion, posNotificationList.Count));
                syncResult.Message?.AppendLine(string.Format("Request sync, from row version {0}, posNotification {1}", maxRowVersion, posNotificationList.Count));

                if (posNotificationList.Count > 0)
                {
                    InsertOrUpdateObjects(posNotificationList);
                }

                syncResult.IsSuccess = true;
            } while (executeNextPage);

            return syncResult;
        }

        /// <summary>
        /// Get PosNotification data base max row version
        /// </summary>
        /// <returns></returns>
        protected override long GetMaxRowVersion()
        {
            long maxRowVersion;
            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // max over an empty table returns NULL, which the coalescing turns into 0, so a
                // first run requests every row with RowVersion above 0.
                maxRowVersion = connection.QueryFirstOrDefault<long?>("select max(RowVersion) from PosNotification", null) ?? 0;
            }

            return maxRowVersion;
        }

        /// <summary>
        /// Insert or update PosNotification data in database
        /// </summary>
        /// <param name="objects">list</param>
        protected override void InsertOrUpdateObjects(IEnumerable<PosNotification> objects)
        {
            SyncLogManager.Info("Start InsertOrUpdateObjects");
            syncResult.Message?.AppendLine("Start InsertOrUpdateObjects");

            using (var connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // Given a collection, Dapper runs the command once for each element, binding that
                // element's properties as parameters.
                connection.Execute(SqlCommands.PosNotification, objects);
                SyncLogManager.Info(string.Format("Object synchronized {0}.", objects.ToList().Count()));
                // Every page's rows are serialized in full into the message text.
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
            SyncLogManager.Error("Error:" + exception.GetErrorMessage());
            return syncResult;
        }
        #endregion
    }
}
