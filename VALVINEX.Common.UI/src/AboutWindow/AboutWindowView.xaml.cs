/*
 * Code-behind that closes the About window when its view model asks to, and focuses the key box
 * when the window opens for registration.
 */
using System.Windows;
using VALVINEX.Common.UI.Core;

namespace VALVINEX.Common.UI.AboutWindow
{
    public partial class AboutWindowView : Window
    {
        public AboutWindowView()
        {
            InitializeComponent();
            // The data context arrives after construction, so the close handler is attached here.
            // Only view models that implement IRequestCloseViewModel can close the window.
            DataContextChanged += (sender, e) =>
            {
                if (e.NewValue is IRequestCloseViewModel viewModel)
                {
                    viewModel.RequestClose += (closeSender, closeArgs) => Close();
                }
            };
            Loaded += (sender, e) =>
            {
                // The null-conditional yields null when the data context is not an
                // AboutWindowViewModelBase, so the check is false and nothing gets focus.
                if ((DataContext as AboutWindowViewModelBase)?.LaunchRegisterFunction == true)
                {
                    keyBox.Focus();
                }
            };
        }
    }
}
