/*
 * Wraps the single price sales type synchronization, tagged FinanceReferences, in a list;
 * RestoreSyncJob checks that group before syncing products.
 */
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Services.Finance;
using System.Collections.Generic;

namespace Pill.POS.Sync.Logics.Jobs.Finances
{
    public class ProductPriceSalesTypeSyncJob
    {
        public static List<SyncResult> Execute(string token)
        {
            return new List<SyncResult>() {
                new ProductPriceSalesTypeService(token).Syncronize(SyncGroup.FinanceReferences),
            };
        }
    }
}
