using System;
using System.Windows.Input;
using VALVINEX.Common.Logging;
using VALVINEX.Common.UI.Core;
using VALVINEX.Common.Utils.LicenseChecking;

namespace VALVINEX.Common.UI.AboutWindow
{
    /// <summary>
    /// The response-code dialog: shows the request code of the saved licence code, and saves the
    /// response code the user enters once the licence service accepts it.
    /// </summary>
    public abstract class ResponseCodeViewModelBase : ViewModelBase
    {
        protected readonly ILicenseCheckService LicenseCheckService;
        private bool _isApplied;
        private ICommand _applyCommand;
        private ICommand _enterLicenseKeyCommand;

        protected ResponseCodeViewModelBase(ILicenseCheckService licenseCheckService, string displayName)
        {
            LicenseCheckService = licenseCheckService;
            DisplayName = displayName;
        }

        public string RequestCode { get; private set; }

        public string ResponseCode { get; set; }

        public bool WasLicenseEnterFunctionRequested { get; private set; }

        public ICommand ApplyCommand => _applyCommand = _applyCommand ?? new Command(_ => Apply());

        public ICommand EnterLicenseKeyCommand => _enterLicenseKeyCommand = _enterLicenseKeyCommand ?? new Command(_ =>
        {
            WasLicenseEnterFunctionRequested = true;
            RaiseRequestClose(this, EventArgs.Empty);
        });

        /// <summary>
        /// Throws when the licence service refuses the response code.
        /// </summary>
        protected abstract void CheckResponseCode(string responseCode);

        /// <summary>
        /// Shows the dialog; true when a response code was accepted and saved.
        /// </summary>
        protected bool ShowDialog()
        {
            try
            {
                RequestCode = LicenseCheckService.CreateRequestCode(out _);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.Error, ex, "Failed to create a request code");
                ErrorMessage = ex.Message;
            }

            var window = new ResponseCodeWindow { DataContext = this };
            RequestClose += (sender, e) => window.Close();
            window.ShowDialog();
            return _isApplied;
        }

        private void Apply()
        {
            var responseCode = ResponseCode?.Trim();
            try
            {
                CheckResponseCode(responseCode);
                LicenseCheckService.SaveResponseCode(responseCode);
                _isApplied = true;
                RaiseRequestClose(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.Warn, ex, "Response code refused");
                ErrorMessage = ex.Message;
            }
        }
    }
}
