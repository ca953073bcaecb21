/*
 * Runs the product synchronization under the Product group and returns its single result in a
 * list; RestoreSyncJob follows it with a product restore before checking for failure.
 */
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Services;
using Pill.POS.Sync.Logics.Services.References;
using System.Collections.Generic;

namespace Pill.POS.Sync.Logics.Jobs.References
{
    public class ProductSyncJob
    {
        public static List<SyncResult> Execute(string token)
        {
            return new List<SyncResult>()
            {
                new SyncProductService(token).Syncronize(SyncGroup.Product),
            };
        }
    }
}
