/*
 * Opens a notification window owned by the application's main window, with a new view model that
 * carries the title and message. Each call overwrites the stored reference, and earlier windows
 * stay open.
 */
using System.Windows;

namespace VALVINEX.Common.UI.LicenseNotifications
{
    public static class NotificationService
    {
        private static NotificationWindow _notificationWindow;
        public static void ShowNotification(string title, string message)
        {
            _notificationWindow = new NotificationWindow() { Owner = Application.Current.MainWindow };
            var vm = new NotificationViewModel();
            _notificationWindow.DataContext = vm;
            _notificationWindow.Topmost = false;
            vm.Message = message;
            vm.Title = title;

            _notificationWindow.Show();
        }
    }
}
