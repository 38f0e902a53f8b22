/*
 * Dialog that takes a response code and checks it against the saved licence code. Activate returns
 * the result of the base class's ShowDialog.
 */
using VALVINEX.Common.Utils.LicenseChecking;

namespace VALVINEX.Common.UI.AboutWindow
{
    /// <summary>
    /// Activates the saved licence code with a response code.
    /// </summary>
    public class EnterResponseCodeViewModel : ResponseCodeViewModelBase
    {
        public EnterResponseCodeViewModel(ILicenseCheckService licenseCheckService, AboutWindowViewModelParameters parameters)
            : base(licenseCheckService, "Activate license")
        {
        }

        public bool Activate() => ShowDialog();

        protected override void CheckResponseCode(string responseCode)
        {
            // Passes the typed response code to the service check that covers code structure,
            // licence state and activation state together.
            LicenseCheckService.CheckIsResponseCodeStructureValidAndLicenseIsActiveAndActivationIsActive(responseCode);
        }
    }
}
