namespace Pill.POS.Sync.Logics.Helpers
{
    using System;
    using System.Drawing;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// Each method shows a balloon from a temporary tray icon and blocks the calling thread for
    /// five seconds, so avoid calling these from the UI thread.
    /// </summary>
    public class TrayNotificationHelper
    {
        public static void ShowSuccessMessage(string message)
        {

            var trayIcon = new NotifyIcon
            {
                Visible = true,
                Icon = SystemIcons.Information
            };

            // A timeout of 0 leaves the balloon's display time to the system.
            trayIcon.ShowBalloonTip(0, "Операция успешна!", message, ToolTipIcon.Info);

            // The icon stays while the balloon shows, then is removed and released on this thread.
            Thread.Sleep(TimeSpan.FromSeconds(5));
            trayIcon.Dispose();
        }


        public static void ShowDefaultErrorMessage()
        {
            var trayIcon = new NotifyIcon();

            const string message = "Возникла непредвиденная ошибка. Подробнее в логах.";

            trayIcon.Visible = true;

            trayIcon.Icon = SystemIcons.Error;

            trayIcon.ShowBalloonTip(0, "Ошибка!", message, ToolTipIcon.Error);

            // The icon stays while the balloon shows, then is removed and released on this thread.
            Thread.Sleep(TimeSpan.FromSeconds(5));
            trayIcon.Dispose();
        }


        public static void ShowErrorMessage(string message)
        {
            var trayIcon = new NotifyIcon
            {
                Visible = true,
                Icon = SystemIcons.Error
            };

            trayIcon.ShowBalloonTip(0, "Ошибка!", message, ToolTipIcon.Error);

            // The icon stays while the balloon shows, then is removed and released on this thread.
            Thread.Sleep(TimeSpan.FromSeconds(5));
            trayIcon.Dispose();
        }
    }
}
