using System.Windows;

namespace VALVINEX.Common.UI.AboutWindow
{
    /// <summary>
    /// The dialog of EnterResponseCodeViewModel and RenewResponseCodeViewModel.
    /// </summary>
    public partial class ResponseCodeWindow : Window
    {
        public ResponseCodeWindow()
        {
            InitializeComponent();
        }
    }
}
