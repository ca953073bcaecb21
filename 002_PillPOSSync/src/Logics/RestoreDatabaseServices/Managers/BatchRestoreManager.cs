/*
 * Restores batch operations from the server only when the local BatchOperation table is empty,
 * running one BatchOperationRestoreService with the given token and returning its result in a
 * list. When rows already exist it logs an error and returns a single failed result, and no
 * restore service is constructed.
 */
using Dapper;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Model;
using Pill.POS.Sync.Logics.RestoreDatabaseServices.Batch;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace Pill.POS.Sync.Logics.RestoreDatabaseServices.Managers
{
    public class BatchRestoreManager
    {
        /// <summary>
        /// 
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public static List<SyncResult> RestoreBatches(string token)
        {
            // The emptiness check opens its own connection and finishes before any restore work
            // starts.
            if (!CheckBatchOperationIsClean())
            {
                SyncLogManager.Error("CheckBatchOperationIsClean İşlemi - Başarısız.");
                // The failure result carries the same text as the log entry, so callers can see
                // why nothing was restored.
                return new List<SyncResult>() { new SyncResult { IsSuccess = false, Message = new StringBuilder("CheckBatchOperationIsClean İşlemi - Başarısız.") } };
            }

            SyncLogManager.Info("Restore Batches");

            List<SyncResult> result = new List<SyncResult>();

            result.Add(new BatchOperationRestoreService(token).Restore());

            SyncLogManager.Info("Restore Batches End");

            return result;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        private static bool CheckBatchOperationIsClean()
        {
            using (SqlConnection connection = new SqlConnection(DatabaseConnectionManager.GetConnectionString()))
            {
                // Every row is loaded and counted, and the check passes only when there are zero
                // rows.
                return connection.Query<BatchOperation>("SELECT * FROM BatchOperation").ToList().Count() == 0;
            }
        }
    }
}
