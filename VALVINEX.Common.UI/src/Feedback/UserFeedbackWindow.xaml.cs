/*
 * Hosts a feedback view model. The window binds to it, deletes the model's temp data when the
 * window closes, and closes itself when the model raises RequestClose. The parameterless
 * constructor sets up none of this wiring.
 */
using System.Windows;

namespace VALVINEX.Common.UI.Feedback
{
    /// <summary>
    ///     Interaction logic for UserFeedbackWindow.xaml
    /// </summary>
    public partial class UserFeedbackWindow : Window
    {
        #region Constructor

        public UserFeedbackWindow()
        {
            InitializeComponent();
        }

        public UserFeedbackWindow(BaseFeedbackViewModel context)
        {
            InitializeComponent();
            DataContext = context;
            Closing += context.OnWindowClosing;
            context.RequestClose += (sender, e) => Close();
        }

        #endregion
    }
}
