/*
 * Runs the before-sync action service for the Actions group with the given token and returns its
 * single result wrapped in a list.
 */
namespace Pill.POS.Sync.Logics.Jobs.Actions
{
    using System.Collections.Generic;
    using Managers.Models;
    using Services.Actions;

    public class BeforeSyncJob
    {
        public static List<SyncResult> Execute(string token)
        {
            var beforeSyncActionResult = new BeforeSyncActionService(token)
                .Syncronize(SyncGroup.Actions);

            return new List<SyncResult>()
            {
                beforeSyncActionResult
            };
        }
    }
}
