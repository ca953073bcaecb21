/*
 * Runs one synchronization pass over six document kinds, each through its own service built from
 * the same token and tagged with the DocumentReferences group, and returns their results in call
 * order.
 */
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Services.Documents;
using System.Collections.Generic;

namespace Pill.POS.Sync.Logics.Jobs.Documents
{
    public class DocumentReferenceSyncJob
    {
        public static List<SyncResult> Execute(string token)
        {
            // Each service runs as its list element is evaluated, in the order written; nothing
            // here checks IsSuccess, so an earlier failed result does not stop later services.
            return new List<SyncResult>() {
                new DocumentInboundDeliveryOrderService(token).Syncronize(SyncGroup.DocumentReferences),
                new DocumentReturnToSupplierService(token).Syncronize(SyncGroup.DocumentReferences),
                new DocumentReturnToSupplierOrderService(token).Syncronize(SyncGroup.DocumentReferences),
                new DocumentStorageMovementService(token).Syncronize(SyncGroup.DocumentReferences),
                new DocumentStockTakingService(token).Syncronize(SyncGroup.DocumentReferences),
                new DocumentWriteOffService(token).Syncronize(SyncGroup.DocumentReferences),
            };
        }
    }
}
