/*
 * Code-behind for a window that only loads its XAML.
 */
using System.Windows;

namespace VALVINEX.Common.UI.AboutWindow
{
    public partial class UpdateYourLicense : Window
    {
        public UpdateYourLicense()
        {
            InitializeComponent();
        }
    }
}
