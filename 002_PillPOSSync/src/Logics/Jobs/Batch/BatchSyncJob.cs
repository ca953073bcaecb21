/*
 * Runs the batch operation service for the Batch group with the given token and returns its single
 * result in a list.
 */
namespace Pill.POS.Sync.Logics.Jobs.Batch
{
    using System.Collections.Generic;
    using Managers.Models;
    using Services.POS;

    public class BatchSyncJob
    {
        public static List<SyncResult> Execute(string token)
        {
            var batchSyncResult = new BatchOperationService(token)
                .Syncronize(SyncGroup.Batch);

            return new List<SyncResult>()
            {
                batchSyncResult
            };
        }
    }
}
