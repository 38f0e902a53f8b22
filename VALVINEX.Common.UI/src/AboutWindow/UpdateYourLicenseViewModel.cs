using System.Windows.Input;
using VALVINEX.Common.UI.Core;
using VALVINEX.Common.UI.Helpers;

namespace VALVINEX.Common.UI.AboutWindow
{
    /// <summary>
    /// The "update your license" windows: their links open through UrlHelper.
    /// </summary>
    public class UpdateYourLicenseViewModel : ViewModelBase
    {
        private ICommand _urlCommand;

        public ICommand UrlCommand => _urlCommand = _urlCommand ?? new Command(url => UrlHelper.OpenLink(url as string));
    }
}
