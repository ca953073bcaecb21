/*
 * Shows popup notifications through PopupNotifier. The error popup uses the warning image and an
 * "Error!" title, and the success popup uses the success image and an "Operation successful!"
 * title; both show the caller's message.
 */
namespace Pill.POS.Sync.Logics.Helpers
{
    using System.Drawing;
    using Tulpep.NotificationWindow;

    public class NotificationHelper
    {
        public static void ShowErrorNotification(string message)
        {
            var popup = new PopupNotifier
            {
                Image = Properties.Resources.warning,
                TitleText = "Ошибка!",
                ContentText = message
            };

            popup.Popup();
        }

        public static void ShowSuccessNotification(string message)
        {
            var popup = new PopupNotifier
            {
                Image = Properties.Resources.success,
                TitleText = "Операция успешна!",
                ContentText = message
            };

            popup.Popup();
        }
    }
}
