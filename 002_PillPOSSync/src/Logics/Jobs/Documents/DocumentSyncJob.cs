/*
 * Sends document data in a fixed order and collects each step's SyncResult. Some failed steps end
 * the run early, and the results gathered up to that point are returned.
 */
namespace Pill.POS.Sync.Logics.Jobs.Documents
{
    using System.Collections.Generic;
    using Managers.Models;
    using Services.Documents;
    using Services.Operations;

    public class DocumentSyncJob
    {
        public static List<SyncResult> Execute(string token)
        {
            var syncResults = new List<SyncResult>();

            // Inbound deliveries, their product labels, shifts and shift OFD data always run,
            // whatever the earlier results were. The labels use the ProductLabel group; every
            // other step uses Documents.
            var deliverySyncResult = new DocumentInboundDeliveryService(token)
                .Syncronize(SyncGroup.Documents);

            syncResults.Add(deliverySyncResult);

            var deliveryProductLabelSyncResult =
                new DocumentInboundDeliveryLineItemProductLabelService(token).Syncronize(SyncGroup.ProductLabel);

            syncResults.Add(deliveryProductLabelSyncResult);
            
            var shiftSyncResult = new DocumentShiftService(token)
                .Syncronize(SyncGroup.Documents);

            syncResults.Add(shiftSyncResult);
            
            var shiftOFDSyncResult = new DocumentShiftOFDService(token)
                .Syncronize(SyncGroup.Documents);

            syncResults.Add(shiftOFDSyncResult);

            // Only the shift result controls what follows; a failed shift OFD step does not stop
            // the run. On each early return the list holds every result gathered so far, including
            // the failed one.
            if (!shiftSyncResult.IsSuccess)
            {
                return syncResults;
            }

            var moneyManipulationSyncResult = new MoneyOperationService(token)
                .Syncronize(SyncGroup.Documents);

            syncResults.Add(moneyManipulationSyncResult);

            if (!moneyManipulationSyncResult.IsSuccess)
            {
                return syncResults;
            }

            var checkInsurancePolicySyncResult = new DocumentCheckInsurancePolicyService(token)
                .Syncronize(SyncGroup.Documents);

            syncResults.Add(checkInsurancePolicySyncResult);

            // Checks and check OFD data run only after shifts, money operations and insurance
            // policies have all succeeded; their own results stop nothing.
            if (!checkInsurancePolicySyncResult.IsSuccess)
                return syncResults;

            var checkSyncResult = new DocumentCheckService(token)
                .Syncronize(SyncGroup.Documents);

            syncResults.Add(checkSyncResult);

            var checkOFDSyncResult = new DocumentCheckOFDService(token)
                .Syncronize(SyncGroup.Documents);

            syncResults.Add(checkOFDSyncResult);

            return syncResults;
        }
    }
}
