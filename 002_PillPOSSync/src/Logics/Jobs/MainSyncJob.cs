/*
 * Runs one full POS synchronisation pass. It runs in a fixed order: credential check, update
 * check, token, ping, database correction, then staged sync jobs that share one token. Each stage
 * appends its SyncResult entries to a single results list. Gates between stages decide whether to
 * stop, and most stops send the collected results to the server before showing a tray error. Some
 * stops and the final path differ in what they report.
 */
using Evlalix.Updater.Client;
using FluentScheduler;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Jobs.Actions;
using Pill.POS.Sync.Logics.Jobs.Batch;
using Pill.POS.Sync.Logics.Jobs.Documents;
using Pill.POS.Sync.Logics.Jobs.Finances;
using Pill.POS.Sync.Logics.Jobs.Organizations;
using Pill.POS.Sync.Logics.Jobs.References;
using Pill.POS.Sync.Logics.Managers;
using Pill.POS.Sync.Logics.Managers.Models;
using Pill.POS.Sync.Logics.Services;
using Pill.POS.Sync.Logics.Services.POS;
using Pill.POS.Sync.Logics.Services.POS.HR;
using Pill.POS.Sync.Logics.Services.References;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Pill.POS.Sync.Logics.Jobs
{
    public class MainSyncJob : IJob
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Execute()
        {
            // A blank or missing SapCode ends the run silently. If the credential lookup throws,
            // the error is only shown and the run continues.
            try
            {
                var credentialsService = new CredentialsService();
                if (string.IsNullOrWhiteSpace(credentialsService.GetCredentials()?.SapCode))
                    return;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ExceptionHelper.GetErrorMessage(ex));
            }

            var results = new List<SyncResult>();

            // When an update is found, the application is told to exit and this run does nothing
            // further.
            if (CheckForUpdate())
            {
                Application.Exit();
                return;
            }

            // Without a token no stage can run, so a failure is logged and notified but no results
            // are sent.
            string token = string.Empty;
            try
            {
                token = TokenManager.GetToken();
            }
            catch (Exception ex)
            {
                SyncLogManager.Error(ExceptionHelper.GetErrorMessage(ex));
                TrayNotificationHelper.ShowDefaultErrorMessage();
                return;
            }

            // A failed ping also stops the run without sending results, since the server is
            // unreachable.
            SyncResult pingResult = new PingService(token).Syncronize(SyncGroup.Ping);
            results.Add(pingResult);
            if (!pingResult.IsSuccess)
            {
                TrayNotificationHelper.ShowDefaultErrorMessage();
                return;
            }

            // Correction errors are only logged; the sync continues either way.
            try
            {
                var dbCorrection = new Services.DBCorrection.DBCorrection();
                dbCorrection.Excute();
            }
            catch (Exception ex)
            {
                SyncLogManager.Error(ExceptionHelper.GetErrorMessage(ex));
            }

            // Requirement and pre-sync failures send everything collected so far, then stop.
            List<SyncResult> stepResults = POS.AppRequirementsJob.Execute(token);
            results.AddRange(stepResults);
            if (stepResults.Any(s => !s.IsSuccess))
            {
                ReportFailure(results);
                return;
            }

            stepResults = BeforeSyncJob.Execute(token);
            results.AddRange(stepResults);
            if (stepResults.Any(s => !s.IsSuccess))
            {
                ReportFailure(results);
                return;
            }

            // Organization and HR sync run only when every organization reference result
            // succeeded.
            stepResults = OrganizationReferencesSyncJob.Execute(token);
            results.AddRange(stepResults);
            if (!stepResults.Any(s => !s.IsSuccess))
            {
                stepResults = OrganizationSyncJob.Execute(token);
                results.AddRange(stepResults);
                results.Add(new HRService(token).Syncronize(SyncGroup.Other));
            }

            // Only Organization-group entries of the current stepResults are checked. These are
            // the organization results when references succeeded, otherwise the reference results
            // themselves. An HR failure is not caught here but by the whole-list check further
            // down.
            if (stepResults.Where(s => s.Group == SyncGroup.Organization).Any(s => !s.IsSuccess))
            {
                ReportFailure(results);
                return;
            }

            // Reference failures do not stop the run here; the later check over all results picks
            // them up.
            stepResults = ReferencesSyncJob.Execute(token);
            results.AddRange(stepResults);

            stepResults = ProductPriceSalesTypeSyncJob.Execute(token);
            results.AddRange(stepResults);
            if (stepResults.Any(s => !s.IsSuccess))
            {
                ReportFailure(results);
                return;
            }

            // A product failure shows the tray error without sending results.
            stepResults = ProductSyncJob.Execute(token);
            results.AddRange(stepResults);
            if (stepResults.Any(s => !s.IsSuccess))
            {
                TrayNotificationHelper.ShowDefaultErrorMessage();
                return;
            }

            stepResults = ProductReferencesSyncJob.Execute(token);
            results.AddRange(stepResults);
            // The additional barcode sync depends on all product reference steps succeeding.
            if (stepResults.All(s => s.IsSuccess))
                results.Add(new SyncProductUnitAdditionalBarcodeService(token).Syncronize(SyncGroup.ProductReferences));

            stepResults = FinanceSyncJob.Execute(token);
            results.AddRange(stepResults);
            // This checks the whole results list, not just finance. Any failure recorded earlier,
            // such as references, HR, product references or barcodes, stops the run here.
            if (results.Any(s => !s.IsSuccess))
            {
                ReportFailure(results);
                return;
            }

            results.AddRange(new List<SyncResult>
            {
                new AssortmentExclusionService(token).Syncronize(SyncGroup.Other),
                new ProductStopListService(token).Syncronize(SyncGroup.Other),
                new PosNotificationService(token).Syncronize(SyncGroup.Other)
            });
            // Again checks every result, so a failure in any of the three services above stops
            // before documents.
            if (results.Any(s => !s.IsSuccess))
            {
                ReportFailure(results);
                return;
            }

            // A document failure ends the run with no report and no notification.
            stepResults = DocumentSyncJob.Execute(token);
            results.AddRange(stepResults);
            if (stepResults.Any(s => !s.IsSuccess))
                return;

            // The remaining steps run regardless of each other's outcome; their results are only
            // collected.
            stepResults = DocumentReferenceSyncJob.Execute(token);
            results.AddRange(stepResults);

            stepResults = BatchSyncJob.Execute(token);
            results.AddRange(stepResults);

            results.AddRange(new List<SyncResult>
            {
                new RetailIncentiveService(token).Syncronize(SyncGroup.Other)
            });
            results.Add(new ProductOrderService(token).Syncronize(SyncGroup.ProductReferences));
            results.Add(ExecuteLocalProceduresJob.TryExecute());

            // results is passed by ref, so the final check sees whatever list the call leaves
            // behind.
            PosSyncService.SendSyncResult(ref results);

            if (results.Any(s => !s.IsSuccess))
                TrayNotificationHelper.ShowDefaultErrorMessage();
        }

        /// <summary>
        /// Sends all results gathered up to the failing stage, then shows the generic tray error.
        /// </summary>
        private static void ReportFailure(List<SyncResult> results)
        {
            PosSyncService.SendSyncResult(ref results);
            TrayNotificationHelper.ShowDefaultErrorMessage();
        }

        /// <summary>
        /// Returns true only when an update was found and its process was started. Any exception is
        /// shown and counted as no update, so the sync goes ahead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool CheckForUpdate()
        {
            try
            {
                // Falls back to a built-in address when UpdateServerAddress is absent from app
                // settings.
                var updateClient = new UpdateClient(System.Configuration.ConfigurationManager.AppSettings["UpdateServerAddress"] ?? "https://updates.example/sync");
                if (updateClient.UpdateAvailable())
                {
                    // Exit is requested before starting the updater. StartUpdateProcess receives
                    // the entry assembly path, or null when there is no entry assembly.
                    Application.Exit();
                    updateClient.StartUpdateProcess(Assembly.GetEntryAssembly()?.Location);
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return false;
            }
        }
    }
}
