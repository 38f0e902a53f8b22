/*
 * Holds the title and message that a notification window binds to. The setters raise change
 * notifications, so values set after DataContext is assigned still reach the view. IsWindowShowing
 * raises none; the window sets it on load and on fade-out.
 */
namespace VALVINEX.Common.UI.LicenseNotifications
{
    public class NotificationViewModel : Core.ViewModelBase
    {
        private string _title;
        private string _mainMessage;

        public string Title
        {
            get
            {
                return _title;
            }

            set
            {
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public string Message
        {
            get
            {
                return _mainMessage;
            }

            set
            {
                _mainMessage = value;
                OnPropertyChanged(nameof(Message));
            }
        }

        public bool IsWindowShowing { get; set; }

    }
}
