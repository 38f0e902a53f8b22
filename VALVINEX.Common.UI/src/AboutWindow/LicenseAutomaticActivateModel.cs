// Stands in for the online renewal of the licence activation. It would ask the licence server at
// LicenseServerUrl for a new response code; that server can't be had, so the renewal is always refused.
using System.Threading.Tasks;
using VALVINEX.Common.Logging;
using VALVINEX.Common.Utils.LicenseChecking;

namespace VALVINEX.Common.UI.AboutWindow
{
    public class LicenseAutomaticActivateModel
    {
        private readonly string _licenseServerUrl;

        public LicenseAutomaticActivateModel(ILicenseCheckService licenseCheckService, string licenseServerUrl, int licenseServerRequestLimitMs)
        {
            _licenseServerUrl = licenseServerUrl;
        }

        /// <summary>
        /// Always false: no response code is fetched or saved.
        /// </summary>
        public Task<bool> ActivateWithoutUIAsync()
        {
            return Task.Run(() =>
            {
                Logger.Log(LogLevel.Warn, $"Automatic license renewal refused: the license server {_licenseServerUrl} is not available.");
                return false;
            });
        }
    }
}
