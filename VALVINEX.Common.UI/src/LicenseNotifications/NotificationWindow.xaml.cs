/*
 * A notification window that fades in over 0.8 seconds once loaded. It then waits 7 seconds, fades
 * out over 0.8 seconds, and closes. While the countdown runs, hovering pauses it and switches to a
 * highlighted style, and leaving resumes it. The close button ends the countdown early, and the
 * view model's RequestClose closes the window at once.
 */
using VALVINEX.Common.Logging;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace VALVINEX.Common.UI.LicenseNotifications
{
    /// <summary>
    /// Interaction logic for NotificationWindow.xaml
    /// </summary>
    public partial class NotificationWindow : Window
    {
        private DoubleAnimation _fadeInAnimation;
        private DoubleAnimation _fadeOutAnimation;
        private DispatcherTimer _activeTimer;
        public NotificationWindow()
        {
            InitializeComponent();
            Initialize();
        }

        private void Initialize()
        {

            _fadeInAnimation = new DoubleAnimation { From = 0, To = 1, Duration = TimeSpan.Parse("0:0:0.8") };
            // With no From value, the fade-out starts at whatever opacity the window has, and
            // closes the window when it completes.
            _fadeOutAnimation = new DoubleAnimation { To = 0, Duration = TimeSpan.Parse("0:0:0.8") };
            _fadeOutAnimation.Completed += (object sender, EventArgs e) => Close();
            Loaded += WindowLoaded;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // This runs on Loaded because ActualWidth and ActualHeight are only set after layout.
            NotificationScreenAdapter.SetPositionWindowBottomCenter(Application.Current.MainWindow, this);
            _fadeInAnimation.Completed += FadeInAnimationCompleted;
            BeginAnimation(Window.OpacityProperty, _fadeInAnimation);
            if (DataContext is NotificationViewModel vm)
            {
                vm.IsWindowShowing = true;
                // This closes immediately, skipping the fade-out.
                vm.RequestClose += (closeSender, closeArgs) => this.Close();
            }
        }

        /// <summary>
        /// The close countdown starts only after the fade-in ends. Until then, and again from the
        /// fade-out on, _activeTimer is null, so the hover handlers do nothing.
        /// </summary>
        private void FadeInAnimationCompleted(object sender, EventArgs e)
        {
            SetTimer();
        }

        private void FadeOut()
        {
            // The countdown ends for good once the fade-out starts, so neither a later tick nor
            // the hover handlers run it again.
            _activeTimer?.Stop();
            _activeTimer = null;
            // SnapshotAndReplace takes over from the current opacity, so a window that is only
            // partly faded in fades out from there.
            BeginAnimation(Window.OpacityProperty, _fadeOutAnimation, HandoffBehavior.SnapshotAndReplace);
            if (DataContext is NotificationViewModel vm)
            {
                vm.IsWindowShowing = false;
            }
        }

        private void CloseButtonClick(object sender, RoutedEventArgs e)
        {
            _activeTimer?.Stop();
            // Clicking during the fade-in also fades out and closes the window.
            FadeOut();
        }

        private void WindowMouseEnter(object sender, MouseEventArgs e)
        {
            if (_activeTimer == null)
            {
                return;
            }
            // Each switch assigns a newly built copy of the resource style rather than the
            // resource itself.
            this.Style = CopyWpfStyle((Style)this.Resources["notificationWindowSelected"]);
            _activeTimer.Stop();
        }

        public static Style CopyWpfStyle(Style style)
        {
            // The new style reuses the same setter and trigger instances, and shares the Resources
            // dictionary by reference; BasedOn is not carried over. Every setter must be a Setter,
            // because any other SetterBase makes the cast throw.
            var returnedStyle = new Style(style.TargetType);
            foreach (Setter setter in style.Setters.Cast<Setter>())
            {
                returnedStyle.Setters.Add(setter);
            }

            foreach (TriggerBase triggerBase in style.Triggers)
            {
                returnedStyle.Triggers.Add(triggerBase);
            }

            returnedStyle.Resources = style.Resources;

            return returnedStyle;
        }
        private void WindowMouseLeave(object sender, MouseEventArgs e)
        {
            if (_activeTimer == null)
            {
                return;
            }
            // Restarting a stopped DispatcherTimer begins a full interval, so leaving the window
            // gives a fresh 7 seconds.
            _activeTimer.Start();
            this.Style = CopyWpfStyle((Style)this.Resources["notificationWindow"]);

        }

        private void SetTimer()
        {
            // Each call builds a new timer, and FadeOut stops it and drops the reference.
            _activeTimer = new DispatcherTimer()
            {
                Interval = TimeSpan.Parse("0:0:7")
            };
            _activeTimer.Tick += (object c, EventArgs d) => FadeOut();
            _activeTimer.Start();

        }
    }
}
