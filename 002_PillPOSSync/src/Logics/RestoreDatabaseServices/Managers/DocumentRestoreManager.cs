/*
 * Restores shift, money operation and document data by running eleven restore services in a fixed
 * order, but only after DatabaseDocuments.CheckDatabaseDocumentsIsClean returns true. Each service
 * gets the same token, and its SyncResult is appended in call order, so a result's position in the
 * list identifies the service that produced it.
 */
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.RestoreDatabaseServices.Documents;
using System.Collections.Generic;
using Pill.POS.Sync.Logics.RestoreDatabaseServices.Operations;

namespace Pill.POS.Sync.Logics.RestoreDatabaseServices.Managers
{
    public class DocumentRestoreManager
    {
        /// <summary>
        /// 
        /// </summary>
        /// <param name="token"></param>
        /// <returns></returns>
        public static List<SyncResult> RestoreDocuments(string token)
        {
            if (!DatabaseDocuments.CheckDatabaseDocumentsIsClean())
            {
                SyncLogManager.Error("CheckDatabaseDocumentsIsClean İşlemi - Başarısız.");
                // Unlike the batch manager's failure result, this one sets no Message, so the
                // reason appears only in the log.
                return new List<SyncResult>() { new SyncResult { IsSuccess = false } };
            }

            SyncLogManager.Info("Restore Documents");


            List<SyncResult> result = new List<SyncResult>();

            // Operations
            result.Add(new RestoreDocumentShift(token).Restore());
            result.Add(new MoneyOperationRestoreService(token).Restore());

            // Documents
            result.Add(new RestoreDocumentCheckInsurancePolicy(token).Restore());
            // The insurance policy restore runs before the check restore, and every other service
            // keeps its listed place in the sequence.
            result.Add(new RestoreDocumentCheck(token).Restore());
            result.Add(new RestoreDocumentInboundDelivery(token).Restore());
            result.Add(new RestoreDocumentInboundDeliveryOrder(token).Restore());
            result.Add(new RestoreDocumentReturnToSupplier(token).Restore());
            result.Add(new RestoreDocumentReturnToSupplierOrder(token).Restore());
            result.Add(new RestoreDocumentStorageMovement(token).Restore());
            result.Add(new RestoreDocumentStockTaking(token).Restore());
            result.Add(new RestoreDocumentWriteOff(token).Restore());

            SyncLogManager.Info("Restore Documents End");

            return result;
        }
    }
}
