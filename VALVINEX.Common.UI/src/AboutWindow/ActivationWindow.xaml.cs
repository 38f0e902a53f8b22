using System.Windows;

namespace VALVINEX.Common.UI.AboutWindow
{
    /// <summary>
    /// Shown while no usable licence is saved; its commands are those of LicenseCheckModel.
    /// </summary>
    public partial class ActivationWindow : Window
    {
        public ActivationWindow()
        {
            InitializeComponent();
        }
    }
}
