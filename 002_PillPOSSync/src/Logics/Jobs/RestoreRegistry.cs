/*
 * Schedules a single immediate run of RestoreSyncJob under the restore job name, with no
 * repetition. Any scheduling error is shown in a message box.
 */
using FluentScheduler;
using Pill.POS.Sync.Logics.Helpers;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Pill.POS.Sync.Logics.Jobs
{
    internal class RestoreRegistry : Registry
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RestoreRegistry()
        {
            try
            {
                Schedule(() => new RestoreSyncJob())
		            .WithName(SyncConstants.RESTORE_JOB_NAME)
		            .ToRunNow();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ExceptionHelper.GetErrorMessage(ex));
            }
        }
    }
}
