/*
 * Synchronizes the app's minimum requirements and version history under the Actions group;
 * RestoreSyncJob runs it first and stops the whole restore if either result reports failure.
 */
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Services.POS;
using System.Collections.Generic;
using System.Net.Http;

namespace Pill.POS.Sync.Logics.Jobs.POS
{
    public class AppRequirementsJob
    {
        public static List<SyncResult> Execute(string token)
        {
            return new List<SyncResult>() {
                new AppMinimumRequirementService(token).Syncronize(SyncGroup.Actions),
                new AppVersionHistoryService(token).Syncronize(SyncGroup.Actions),
            };
        }
       
    }
}
