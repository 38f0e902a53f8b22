/*
 * Runs the application's license gate. CheckLicenseOnStartup calls CheckLicenseRuntime, which
 * sorts the saved license into missing, invalid-key and inactive cases, opens the modal windows
 * for that case, and then asks the service again. When activation or renewal succeeds in a dialog,
 * checkRenew is cleared and the check runs again, so startup skips its own renewal step. The class
 * is also the DataContext of the activation window it opens, and its commands open a web page or
 * the About window on its register tab.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using VALVINEX.Common.Logging;
using VALVINEX.Common.UI.AboutWindow;
using VALVINEX.Common.UI.Core;
using VALVINEX.Common.UI.Helpers;
using VALVINEX.Common.UI.LicenseNotifications;
using VALVINEX.Common.Utils.LicenseChecking;

namespace VALVINEX.Common.UI.LicenseCheck
{
    public class LicenseCheckModel
    {
        private static readonly string ViewModelTag = "[CheckLicense]";
        private readonly ILicenseCheckService licenseCheckService;
        private readonly AboutWindowViewModelParameters aboutWindowViewModelParameters;
        /// <summary>
        /// Holds the last activation window shown, or null until one is opened.
        /// EnterLicenseKeyCommand passes it to OpenAboutForm so the window can close once a valid
        /// key is saved.
        /// </summary>
        private ActivationWindow activationWindow;
        /// <summary>
        /// The command fields are created lazily by their getters and then reused, so bindings
        /// always get the same instance.
        /// </summary>
        private ICommand urlCommand;
        private ICommand enterLicenseKeyCommand;
        private ICommand buyNowCommand;

        public LicenseCheckModel(ILicenseCheckService licenseCheckService, AboutWindowViewModelParameters aboutWindowViewModelParameters)
        {
            this.licenseCheckService = licenseCheckService ?? throw new ArgumentNullException(nameof(licenseCheckService));
            // Only the service is required here. The parameters are read later by OpenAboutForm
            // and by the startup renewal path.
            this.aboutWindowViewModelParameters = aboutWindowViewModelParameters;
        }

        /// <summary>
        /// Returns whether the saved key is valid and the license active once any dialogs have
        /// closed. checkRenew is set to false only when a dialog activates or renews successfully.
        /// Non-interactive calls show no window and leave checkRenew unchanged.
        /// </summary>
        public bool CheckLicenseRuntime(ref bool checkRenew, bool isInteractive = true)
        {
            try
            {
                if (!isInteractive)
                {
                    return licenseCheckService.IsSavedKeyValidAndLicenseIsActive();
                }
                
                // isSingleKeyLicense from this call decides below whether activation is checked at
                // all.
                if (!licenseCheckService.IsSavedLicenseExists(out var isSingleKeyLicense))
                {
                    // No saved license exists, so the activation window opens with this model as
                    // its DataContext, letting its buttons reach the commands below.
                    activationWindow = new ActivationWindow { DataContext = this };
                    activationWindow.ShowDialog();
                }
                else if (!licenseCheckService.IsSavedKeyValid())
                {
                    // The key is invalid, so About opens on the register tab with registration
                    // launched at once.
                    OpenAboutForm(null, true);
                }
                else if (!licenseCheckService.IsSavedKeyValidAndLicenseIsActive())
                {
                    var needToRenew = false;
                    var isRenew = false;
                    // A single key has no activation, so it is inactive only when expired:
                    // IsActivationNeeded is not consulted, needToRenew stays false and the update
                    // dialogs are shown instead.
                    if (!isSingleKeyLicense)
                    {
                        needToRenew = licenseCheckService.IsActivationNeeded(out isRenew);
                    }

                    // When activation is needed, isRenew chooses between entering a response code
                    // for first activation and renewing.
                    if (needToRenew)
                    {
                        if (!isRenew)
                        {
                            var model = new EnterResponseCodeViewModel(licenseCheckService, aboutWindowViewModelParameters);
                            if (model.Activate())
                            {
                                // After a successful dialog the whole check runs again, so a
                                // license that is still inactive goes through the branches once
                                // more. checkRenew being false keeps startup from renewing a
                                // second time.
                                checkRenew = false;
                                return CheckLicenseRuntime(ref checkRenew, isInteractive);
                            }
                            // If the user chose to enter a different key instead, About opens
                            // without launching registration. The final check below then decides
                            // the result.
                            if (model.WasLicenseEnterFunctionRequested)
                            {
                                OpenAboutForm(null, false);
                            }
                        }
                        else
                        {
                            var renewModel = new RenewResponseCodeViewModel(licenseCheckService, aboutWindowViewModelParameters);
                            if (renewModel.Renew())
                            {
                                checkRenew = false;
                                return CheckLicenseRuntime(ref checkRenew, isInteractive);
                            }
                            if (renewModel.WasLicenseEnterFunctionRequested)
                            {
                                OpenAboutForm(null, false);
                            }
                        }
                    }
                    else
                    {
                        // LoadLicenceDetails may return null; then the non-subscription window is
                        // shown.
                        var licenseDetails = licenseCheckService.LoadLicenceDetails();
                        if (licenseDetails?.IsSubscription ?? false)
                        {
                            var licenseWindow = new UpdateSubscriptionLicense();
                            var viewModel = new UpdateYourLicenseViewModel();
                            licenseWindow.DataContext = viewModel;
                            licenseWindow.ShowDialog();
                        }
                        else
                        {
                            var licenseWindow = new UpdateYourLicense();
                            var viewModel = new UpdateYourLicenseViewModel();
                            licenseWindow.DataContext = viewModel;
                            licenseWindow.ShowDialog();
                        }
                        // After either update window the activation window opens again, offering
                        // the enter-key and buy commands.
                        activationWindow = new ActivationWindow { DataContext = this };
                        activationWindow.ShowDialog();
                    }
                }
                
                // Each interactive path ends by asking the service again, so the result reflects
                // whatever the dialogs changed.
                return licenseCheckService.IsSavedKeyValidAndLicenseIsActive();
            }
            catch (Exception ex)
            {
                // Failures are logged as fatal and rethrown unchanged for the caller to handle.
                Logger.Log(LogLevel.Fatal, ex, "An exception occured during license check");
                throw;
            }
        }

        public void CheckLicenseOnStartup()
        {
            try
            {
                // This starts true, and CheckLicenseRuntime turns it false when a dialog already
                // activated or renewed the license.
                var check = true;
                if (!CheckLicenseRuntime(ref check))
                {
                    // The process ends with exit code 0 when the license is still not valid and
                    // active after the dialogs.
                    Environment.Exit(0);
                }
                else if (check && licenseCheckService.CheckIsRenewNeeded(out bool tryToRenewInBackground))
                {
                    // When tryToRenewInBackground is true, activation runs without UI against the
                    // configured server URL and request limit. Otherwise the renewal dialog is
                    // shown.
                    if (tryToRenewInBackground)
                    {
                        var model = new LicenseAutomaticActivateModel(licenseCheckService, aboutWindowViewModelParameters.LicenseServerUrl, aboutWindowViewModelParameters.LicenseServerRequestLimitMs);
                        // Nothing waits on this call here, so startup goes on without its result.
                        model.ActivateWithoutUIAsync();
                    }
                    else
                    {
                        var renewModel = new RenewResponseCodeViewModel(licenseCheckService, aboutWindowViewModelParameters);
                        // About opens only when renewal fails and the user asked to enter a key.
                        if (!renewModel.Renew() && renewModel.WasLicenseEnterFunctionRequested)
                        {
                            OpenAboutForm(null, false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevel.Fatal, ex, "An exception occured during license check");
                throw;
            }
        }

        public void ShowNotification()
        {
            // Passes the saved details, which may be null, to the scheduler, which decides whether
            // a notification is due.
            NotificationScheduler.ShowNotificationIfNeed(licenseCheckService.LoadLicenceDetails());
        }

        public ICommand UrlCommand
        {
            get
            {
                return urlCommand = urlCommand ?? new Command(OnUrl);
            }
        }

        private void OnUrl(object param)
        {
            // A parameter that is not a string becomes null through the as cast before it reaches
            // UrlHelper.
            UrlHelper.OpenLink(param as string);
        }

        public ICommand EnterLicenseKeyCommand
        {
            get
            {
                return enterLicenseKeyCommand = enterLicenseKeyCommand ?? new Command(EnterLicenseKeyCommandExecute);
            }
        }

        private void EnterLicenseKeyCommandExecute(object obj)
        {
            Logger.Log(LogLevel.Info, $"{ViewModelTag}[UserActionTag] EnterLicenseKeyCommand.");
            // Passes the activation window along so OpenAboutForm can close it once a valid,
            // active key is saved.
            OpenAboutForm(activationWindow, false);
        }

        public ICommand BuyNowCommand
        {
            get
            {
                return buyNowCommand = buyNowCommand ?? new Command(BuyNowCommandExecute);
            }
        }

        private void BuyNowCommandExecute(object obj)
        {
            Logger.Log(LogLevel.Info, $"{ViewModelTag}[UserActionTag] BuyNowCommand.");
            // Opens the purchase page through the shell.
            Process.Start("http://shop.example/purchase/");
        }

        /// <summary>
        /// Writes OpenRegisterTab and LaunchRegisterFunction onto the shared parameters object each
        /// time, so those values stay set for later calls. ShowDialog blocks until About closes,
        /// and only then is the license rechecked.
        /// </summary>
        private void OpenAboutForm(Window windowToClose, bool launchRegisterFunction)
        {
            aboutWindowViewModelParameters.OpenRegisterTab = true;
            aboutWindowViewModelParameters.LaunchRegisterFunction = launchRegisterFunction;
            var aboutWindowViewModelBase = new AboutWindowViewModelBase(aboutWindowViewModelParameters, licenseCheckService);
            var aboutWindow = new AboutWindowView() { DataContext= aboutWindowViewModelBase };
            aboutWindow.ShowDialog();

            // if user already entered correct license on About form easily close Nag screen
            if (windowToClose != null && licenseCheckService.IsSavedKeyValidAndLicenseIsActive())
            {
                windowToClose.Close();
            }
        }
    }
}
