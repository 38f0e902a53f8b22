using VALVINEX.Common.Utils.LicenseChecking;

namespace VALVINEX.Common.UI.AboutWindow
{
    /// <summary>
    /// Renews the activation of the saved licence code with a new response code.
    /// </summary>
    public class RenewResponseCodeViewModel : ResponseCodeViewModelBase
    {
        public RenewResponseCodeViewModel(ILicenseCheckService licenseCheckService, AboutWindowViewModelParameters parameters)
            : base(licenseCheckService, "Renew license activation")
        {
        }

        public bool Renew() => ShowDialog();

        protected override void CheckResponseCode(string responseCode)
        {
            LicenseCheckService.CheckIsResponseCodeStructureValidAndLicenseIsActive(responseCode);
        }
    }
}
