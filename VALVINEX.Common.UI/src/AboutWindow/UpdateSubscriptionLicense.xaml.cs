/*
 * Code-behind for a window with no logic beyond loading its XAML.
 */
using System.Windows;

namespace VALVINEX.Common.UI.AboutWindow
{
    public partial class UpdateSubscriptionLicense : Window
    {
        public UpdateSubscriptionLicense()
        {
            InitializeComponent();
        }
    }
}
