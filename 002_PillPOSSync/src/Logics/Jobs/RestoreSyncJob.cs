/*
 * Runs a full restore of the local database as a scheduled job. It gets one token and runs the
 * sync and restore stages in a fixed order, adding every result to one shared list. Most stages
 * are followed by a check of the whole list, so any earlier failure stops the rest. Exceptions are
 * shown in a message box, and the results collected so far are then sent.
 */
using FluentScheduler;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Jobs.Actions;
using Pill.POS.Sync.Logics.Jobs.Organizations;
using Pill.POS.Sync.Logics.Jobs.POS;
using Pill.POS.Sync.Logics.Jobs.References;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.RestoreDatabaseServices.Managers;
using Pill.POS.Sync.Logics.Services.POS;
using Pill.POS.Sync.Logics.Services.References;
using System;
using System.Collections.Generic;
using System.Linq;
using Pill.POS.Sync.Logics.Jobs.Finances;
using Pill.POS.Sync.Logics.RestoreDatabaseServices.POS;
using Pill.POS.Sync.Logics.RestoreDatabaseServices.References;
using System.Windows.Forms;
namespace Pill.POS.Sync.Logics.Jobs
{
    public class RestoreSyncJob : IJob
    {
        public void Execute()
        {
            var syncResults = new List<SyncResult>();

            try
            {
                // Results added before an exception stay in the list, so a partial run is still
                // reported.
                TryRestore(syncResults);
            }
            catch (Exception ex) { MessageBox.Show(ExceptionHelper.GetErrorMessage(ex)); }

            // Log
            PosSyncService.SendSyncResult(ref syncResults);
        }

        private void TryRestore(List<SyncResult> syncResults)
        {
            var token = TokenManager.GetToken();

            syncResults.AddRange(AppRequirementsJob.Execute(token));
            if (syncResults.Any(s => !s.IsSuccess))
                return;

            syncResults.AddRange(BeforeSyncJob.Execute(token));
            if (syncResults.Any(a => !a.IsSuccess))
            {
                // The caller sends the results.
                return;
            }

            // OrganizationSyncJob can throw when the database holds another organization; that
            // exception reaches the message box in Execute.
            syncResults.AddRange(OrganizationReferencesSyncJob.Execute(token));
            if (syncResults.All(s => s.IsSuccess))
            {
                syncResults.AddRange(OrganizationSyncJob.Execute(token));
            }

            if (syncResults.Any(s => !s.IsSuccess))
                return;

            syncResults.AddRange(ReferencesSyncJob.Execute(token));

            syncResults.AddRange(ProductPriceSalesTypeSyncJob.Execute(token));
            // A failed FinanceReferences result returns here; the next check also stops on any
            // failed References result.
            if (syncResults.Where(w => w.Group == SyncGroup.FinanceReferences).Any(s => !s.IsSuccess))
                return;
            
            if (syncResults.Any(s => !s.IsSuccess))
                return;

            syncResults.AddRange(ProductSyncJob.Execute(token));
            // The product restore runs even when the product sync failed; the check below then
            // stops the run.
            syncResults.Add(new ProductRestoreService(token).Restore());
            if (syncResults.Any(s => !s.IsSuccess))
                return;

            syncResults.AddRange(ProductReferencesSyncJob.Execute(token));

            if (syncResults.All(s => s.IsSuccess))
                syncResults.Add(new SyncProductUnitAdditionalBarcodeService(token).Syncronize(SyncGroup.ProductReferences));

            // From here the order, POS, finance and document restores run regardless of one
            // another's results; only the batch restore waits for every earlier result to succeed.
            syncResults.Add(new ProductOrderRestoreService(token).Restore());

            syncResults.AddRange(POSRestoreManager.Restore(token));
            syncResults.AddRange(FinanceRestoreManager.Restore(token));
            syncResults.AddRange(DocumentRestoreManager.RestoreDocuments(token));

            if (syncResults.Any(s => !s.IsSuccess))
                return;

            syncResults.AddRange(BatchRestoreManager.RestoreBatches(token));
        }
    }
}
