/*
 * Restores product pricing and then product scores with the given token, logging around each step,
 * and returns both SyncResults in that order. No cleanliness check runs first, unlike in the batch
 * and document managers.
 */
using System.Collections.Generic;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.RestoreDatabaseServices.Finance;

namespace Pill.POS.Sync.Logics.RestoreDatabaseServices.Managers
{
    public class FinanceRestoreManager
    {
        /// <summary>
        /// 
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public static List<SyncResult> Restore(string token)
        {
            List<SyncResult> result = new List<SyncResult>();

            // Finance
            SyncLogManager.Info("Product Pricing Restore");
            // Pricing runs before scores, so the first list entry is the pricing result.
            result.Add(new RestoreProductPricing(token).Restore());
            SyncLogManager.Info("Product Pricing Restore End");

            SyncLogManager.Info("Product Score Restore");
            result.Add(new RestoreProductScore(token).Restore());
            SyncLogManager.Info("");

            return result;
        }
    }
}
