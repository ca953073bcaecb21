/*
 * Synchronizes product unit info, unit barcodes and analogs under the ProductReferences group.
 * RestoreSyncJob calls it only after the product sync and product restore both succeed.
 */
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Services.References;
using System.Collections.Generic;

using System.Net.Http;

namespace Pill.POS.Sync.Logics.Jobs.References
{
    public class ProductReferencesSyncJob
    {
        public static List<SyncResult> Execute(string token)
        {
            return new List<SyncResult>()
            {
                new SyncProductUnitInfoService(token).Syncronize(SyncGroup.ProductReferences),
                new SyncProductUnitBarcodeService(token).Syncronize(SyncGroup.ProductReferences),
                new SyncProductAnalogService(token).Syncronize(SyncGroup.ProductReferences),
            };
        }
    }
}
