/*
 * Synchronizes product pricing, product scores and referent prices under the Finance group with
 * one shared token, returning the three results in call order without checking whether any
 * succeeded.
 */
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Services.Finance;
using System.Collections.Generic;

namespace Pill.POS.Sync.Logics.Jobs.Finances
{
    public class FinanceSyncJob
    {
        public static List<SyncResult> Execute(string token)
        {
            return new List<SyncResult>() {
                new ProductPricingService(token).Syncronize(SyncGroup.Finance),
                new ProductScoreService(token).Syncronize(SyncGroup.Finance),
                new ReferentPriceService(token).Syncronize(SyncGroup.Finance),
            };
        }
    }
}
