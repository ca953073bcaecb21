/*
 * Starts the Windows Forms sync application. It refuses a second instance, then loads settings and
 * saves this machine's hardware id to config. It then runs database updates and shows SyncInfoForm
 * until it closes. An exception from any of these steps is shown in an error box and Main ends.
 */
using Pill.POS.Sync.DataBaseUpdates;
using Pill.POS.Sync.Logics.Helpers;
using Pill.POS.Sync.MainForms;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;

namespace Pill.POS.Sync
{
    static class Program
    {
        private static NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            AppDomain.CurrentDomain.FirstChanceException += CurrentDomain_FirstChanceException;

            try
            {
                // The count includes this process, so a value above one means another process with
                // the same name is already running.
                if(Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > 1)
                {
                    MessageBox.Show("Oldindan ochilgan!", "Xatolik");
                    Application.Exit();
                    return;
                }

                // Settings load before the hardware id is saved, and the database update finishes
                // before the form opens.
                AppSettings.LoadSettings();
                AppSettings.SaveServerHardwareId(HardwareIDHelper.GetHardwareId_Type1());


                DataBaseUpdater.Update();

                Application.Run(new SyncInfoForm());
            }
            catch (Exception ex)
            {
                MessageBox.Show(ExceptionHelper.GetErrorMessage(ex), "Xatolik", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The handler body is empty, so subscribing it has no effect on how exceptions propagate.
        /// </summary>
        private static void CurrentDomain_FirstChanceException(object sender, System.Runtime.ExceptionServices.FirstChanceExceptionEventArgs e)
        {
        }

        /// <summary>
        /// Reports the deployment version when installed over the network, otherwise the product
        /// version stored in the executing assembly's file.
        /// </summary>
        public static string ProductVersion
        {
            get
            {
                if (System.Deployment.Application.ApplicationDeployment.IsNetworkDeployed)
                    return System.Deployment.Application.ApplicationDeployment.CurrentDeployment.CurrentVersion.ToString();

                return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;
            }
        }
    }
}
