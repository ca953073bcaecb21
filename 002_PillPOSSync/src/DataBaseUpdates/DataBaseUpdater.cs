/*
 * Runs a fixed list of database update jobs in list order. Each job decides through ShouldUpdate
 * whether its change is still needed, and the run stops at the first job that throws.
 */
namespace Pill.POS.Sync.DataBaseUpdates
{
    using Updates;
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Logics.Helpers;

    internal class DataBaseUpdater
    {
        public static void Update()
        {
            var jobs = new List<IDataBaseUpdateJob>();

            jobs.Add(new CryptPasswordUpdate());
            jobs.Add(new RemoveBP3000Update());
            jobs.Add(new PosUserName30Update());
            jobs.Add(new PinToSecretUpdate());
            jobs.Add(new ReferentPriceTableUpdate());
            jobs.Add(new TasnifPackageCode());

            // When a job fails, a message box names its type and shows the chained error text,
            // then the method returns, so the jobs after it are skipped in that call.
            foreach (var updateJob in jobs)
            {
                try
                {
                    if (updateJob.ShouldUpdate())
                    {
                        updateJob.DoUpdate();
                    }
                }
                catch (Exception exception)
                {
                    MessageBox.Show($"Ошибка обновления базы данных. Джоб: {updateJob.GetType()}. " +
                                    $"Ошибка: {ExceptionHelper.GetErrorMessage(exception)}");

                    return;
                }
            }
        }
    }
}
