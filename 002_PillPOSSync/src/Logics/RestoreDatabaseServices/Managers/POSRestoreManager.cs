/*
 * Restores assortment exclusions through one AssortmentExclusionRestoreService with start and end
 * log entries around it, and returns its result as a one-element list. No precondition check runs
 * before the service.
 */
using System.Collections.Generic;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.RestoreDatabaseServices.POS;

namespace Pill.POS.Sync.Logics.RestoreDatabaseServices.Managers
{
    public class POSRestoreManager
    {
        /// <summary>
        /// 
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public static List<SyncResult> Restore(string token)
        {
            SyncLogManager.Info("POSRestoreManager ");

            List<SyncResult> result = new List<SyncResult>();

            result.Add(new AssortmentExclusionRestoreService(token).Restore());

            SyncLogManager.Info("POSRestoreManager End");

            return result;
        }


    }
}
