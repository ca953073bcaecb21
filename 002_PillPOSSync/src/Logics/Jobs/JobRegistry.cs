/*
 * Builds the main scheduler registry. It reads a minute interval from configuration and makes jobs
 * non-reentrant. It then schedules MainSyncJob to run at once and repeat every interval, showing
 * any scheduling error in a message box.
 */
using FluentScheduler;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.Logics.Jobs;
using System;
using System.Configuration;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Pill.POS.Sync.Logics.Jobs
{
    internal class JobRegistry : Registry
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JobRegistry()
        {
            // The interval is read from the connection strings section, not app settings. A value
            // that does not parse as an integer, such as "abc", gives 5 minutes.
            if(!int.TryParse(ConfigurationManager.ConnectionStrings[SyncConstants.SYNC_INTERVAL_KEY].ConnectionString, out int interval))
	            interval = 5;

            // Set before Schedule so the main job never starts a second run while a previous run
            // is still working.
            NonReentrantAsDefault();

            // Əsas Synca Job-u
            try
            {
                // Runs once at start-up, then every SyncInterval minutes.
                Schedule(() => new MainSyncJob())
	                .WithName(SyncConstants.JOB_NAME)
					.ToRunNow()
	                .AndEvery(interval).Minutes();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ExceptionHelper.GetErrorMessage(ex));
            }
        }
    }
}
