/*
 * Register trims the typed key and asks the licence service whether its structure is valid and its
 * licence active. It then saves the key as a single-key or double-key serial. A double key must
 * also pass the response-code dialog. On success it raises RequestClose, which the view answers by
 * closing itself. On any failure it sets ErrorMessage and leaves the window open.
 */
using System;
using System.Windows.Input;
using VALVINEX.Common.Logging;
using VALVINEX.Common.UI.Core;
using VALVINEX.Common.Utils.LicenseChecking;

namespace VALVINEX.Common.UI.AboutWindow
{
    /// <summary>
    /// The About window: the licence details, and a register tab that checks and saves a new key.
    /// A licence code (of a key pair) is then activated with its response code.
    /// </summary>
    public class AboutWindowViewModelBase : ViewModelBase
    {
        private readonly AboutWindowViewModelParameters _parameters;
        private readonly ILicenseCheckService _licenseCheckService;
        private ICommand _registerCommand;

        public AboutWindowViewModelBase(AboutWindowViewModelParameters parameters, ILicenseCheckService licenseCheckService)
        {
            _parameters = parameters;
            _licenseCheckService = licenseCheckService;
        }

        public ILicenseDetails LicenseDetails => _licenseCheckService.LicenseDetailsViewModel;

        /// <summary>
        /// Tab 1 is the register tab and tab 0 the details tab, so OpenRegisterTab picks which one
        /// is shown first.
        /// </summary>
        public int SelectedTabIndex => _parameters.OpenRegisterTab ? 1 : 0;

        /// <summary>
        /// The view reads this on Loaded to move focus into the key box.
        /// </summary>
        public bool LaunchRegisterFunction => _parameters.LaunchRegisterFunction;

        public string LicenseKey { get; set; }

        /// <summary>
        /// The command is built on first read and then reused, so every binding gets the same
        /// instance.
        /// </summary>
        public ICommand RegisterCommand => _registerCommand = _registerCommand ?? new Command(_ => Register());

        private void Register()
        {
            // Trimming stops pasted spaces or line breaks from failing the check. A null key stays
            // null and is passed to the service as null.
            var key = LicenseKey?.Trim();
            Logger.Log(LogLevel.Info, "[About] Register license key.");
            if (!_licenseCheckService.IsLicenseStructureValidAndLicenseIsActive(key, out var isSingleKeyLicense))
            {
                ErrorMessage = "The license key is not valid, or its license is not active.";
                return;
            }

            if (isSingleKeyLicense)
            {
                _licenseCheckService.SaveSingleKeySerial(key);
            }
            else
            {
                // The double key is saved before activation, so a cancelled or failed activation
                // still leaves it saved, which the error message below reports.
                _licenseCheckService.SaveDoubleKeySerial(key);
                if (!new EnterResponseCodeViewModel(_licenseCheckService, _parameters).Activate())
                {
                    ErrorMessage = "The license key is saved, but it is not activated yet.";
                    return;
                }
            }

            // The window is only asked to close after registration has fully finished.
            RaiseRequestClose(this, EventArgs.Empty);
        }
    }
}
