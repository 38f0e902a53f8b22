/*
 * Decides whether the product is licensed under either of two schemes: a single license key, or a
 * license key paired with an activation response code. Keys are read through ILicenseKeysLoader,
 * and parsing and date checks go to helper classes that report failure by throwing. This class
 * turns those exceptions into false or null, or rewraps them. A saved single key takes precedence
 * over the double-key pair wherever both are consulted. LoadLicenceDetails caches parsed results
 * against the last key strings, and IsLicensedActive reads those cached fields, so the load must
 * run first.
 */
using Tordadex.VALVINEX.LicenseChecking;
using Tordadex.VALVINEX.LicenseChecking.LicenseServer;
using Tordadex.VALVINEX.LicenseChecking.ValvinexSuite;
using VALVINEX.Common.Logging;
using VALVINEX.Common.Utils.LicenseChecking.ValvinexSuite;
using System;
using static Tordadex.VALVINEX.LicenseChecking.LicenseServer.LicenseParser;
using VALVINEX.Common.Utils.LicenseChecking.RestoredDetails;

namespace VALVINEX.Common.Utils.LicenseChecking
{
    public class LicenseCheckService : ILicenseCheckService
    {
        private readonly ILicenseKeysLoader _licenseKeysLoader;
        /// <summary>
        /// Compared against the restored Tool field so that a key generated for another product is
        /// rejected.
        /// </summary>
        private readonly LicenseToolCode _licenseToolCode;
        private readonly LicenseDetailsViewModel _licenseDetailsViewModel = new LicenseDetailsViewModel();

        //Making private keys checks faster
        private string lastParsedSingleKey;
        /// <summary>
        /// Stays set once a single key has been parsed; CheckIsRenewNeeded treats a non-null value
        /// as meaning no renewal applies.
        /// </summary>
        private LicenseDetails _singleKeyDetails;
        /// <summary>
        /// Read by the single-key branch of IsLicensedActive and refreshed only by
        /// LoadLicenceDetails.
        /// </summary>
        private RestoredLicenseInfo lastRestoredLicenseInfo;
        //Making private keys checks faster
        private RestoredLicenseData lastRestoredLicenseData;
        /// <summary>
        /// Read together with lastRestoredLicenseData by the double-key branch of IsLicensedActive.
        /// Both are set only after a pair passes the structure and tool checks.
        /// </summary>
        private RestoredResponseCodeData lastRestoredResponseCodeData;
        private DoubleKeysLicenseDetails _lastDoubleKeysLicenseDetails;
        /// <summary>
        /// The cached double-key details are reused only while both the license key and the
        /// response key equal these stored strings.
        /// </summary>
        private string lastParsedDoubleKey;
        private string lastParsedResponseKey;

        public LicenseCheckService(
            ILicenseKeysLoader licenseKeysLoader,
            LicenseToolCode licenseToolCode)
        {
            _licenseKeysLoader = licenseKeysLoader ?? throw new ArgumentNullException(nameof(licenseKeysLoader));
            _licenseToolCode = licenseToolCode;
        }

        public LicenseDetailsViewModel LicenseDetailsViewModel => _licenseDetailsViewModel;

        /// <summary>
        /// LoadLicenceDetails both picks the scheme and refreshes the cached restored data that the
        /// checks below read, so it must come first. The helpers report an inactive license or
        /// activation by throwing, which is logged and turned into false.
        /// </summary>
        public bool IsLicensedActive()
        {
            var licenseDetails = LoadLicenceDetails();
            if (licenseDetails == null)
            {
                return false;
            }

            try
            {
                if (licenseDetails.IsSingleKeyLicense)
                {
                    return KeyValidationHelper.IsLicenseActive(
                        lastRestoredLicenseInfo,
                        _licenseKeysLoader.GetCurrentDateForLicensing(),
                        _licenseKeysLoader.GetBuildDateTime());
                }

                LicenseCodesCheckHelper.CheckIsLicenseIsActiveAndActivationIsActive(
                    lastRestoredLicenseData,
                    lastRestoredResponseCodeData,
                    _licenseKeysLoader.GetCurrentDateForLicensing(),
                    _licenseKeysLoader.GetBuildDateTime());

                // Passing the date checks is not enough for a double key; its tool code must also
                // match this product.
                return lastRestoredLicenseData.Tool == (int)_licenseToolCode;
            }
            catch (Exception exception)
            {
                Logger.Log(LogLevel.Error, exception, "Check license error");
                return false;
            }
        }

        /// <summary>
        /// Keys are trimmed before they are compared and parsed, so a change only in surrounding
        /// whitespace does not force a reparse.
        /// </summary>
        public ILicenseDetails LoadLicenceDetails()
        {
            var singleLicenseKey = _licenseKeysLoader.LoadSingleKeyLicense()?.Trim();
            if (!string.IsNullOrEmpty(singleLicenseKey))
            {
                // An invalid single key leaves lastParsedSingleKey unchanged, so every later call
                // parses it again. Exceptions here return null without logging.
                if (!string.Equals(lastParsedSingleKey, singleLicenseKey))
                {
                    try
                    {
                        if (KeyValidationModel.IsValid(singleLicenseKey))
                        {
                            lastParsedSingleKey = singleLicenseKey;

                            var restored = KeyValidationModel.GetLicenseDetails(singleLicenseKey);
                            lastRestoredLicenseInfo = restored;

                            _singleKeyDetails = new LicenseDetails();
                            _singleKeyDetails.SetRestoredLicenseInfo(restored);

                            _licenseDetailsViewModel.SetDetails(_singleKeyDetails);

                            return _singleKeyDetails;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    catch
                    {
                        return null;
                    }
                }

                // For the same key as last time, the earlier details are returned without
                // validating again.
                return _singleKeyDetails;
            }

            var doubleLicenseKey = _licenseKeysLoader.LoadDoubleKeyLicense()?.Trim();
            var doubleLicenseActivationKey = _licenseKeysLoader.LoadDoubleKeyLicenseActivationKey()?.Trim();
            // If only one of the two double keys is present, it is treated as no license and falls
            // through to null.
            if (!string.IsNullOrEmpty(doubleLicenseKey) && !string.IsNullOrEmpty(doubleLicenseActivationKey))
            {
                // A change in either string forces a full reparse of the pair.
                if (!string.Equals(doubleLicenseKey, lastParsedDoubleKey) || !string.Equals(doubleLicenseActivationKey, lastParsedResponseKey))
                {
                    try
                    {
                        LicenseCodesCheckHelper.CheckIsKeysStructureValid(
                            doubleLicenseKey,
                            doubleLicenseActivationKey,
                            out var restoredLicenseData,
                            out var restoredResponseCodeData);

                        // Thrown inside the try, so a key for another product is logged and yields
                        // null without touching the caches.
                        if (restoredLicenseData.Tool != (int)_licenseToolCode)
                        {
                            throw new LicenseCheckServiceException("License is generated for another product");
                        }

                        // The caches are updated only after the structure and tool checks pass, so
                        // a failed pair never replaces a previously accepted one.
                        lastParsedDoubleKey = doubleLicenseKey;
                        lastParsedResponseKey = doubleLicenseActivationKey;
                        lastRestoredLicenseData = restoredLicenseData;
                        lastRestoredResponseCodeData = restoredResponseCodeData;

                        _lastDoubleKeysLicenseDetails = new DoubleKeysLicenseDetails(restoredLicenseData, restoredResponseCodeData);

                        _licenseDetailsViewModel.SetDetails(_lastDoubleKeysLicenseDetails);

                        return _lastDoubleKeysLicenseDetails;
                    }
                    catch (Exception e)
                    {
                        Logger.Log(LogLevel.Error, e, "License check error");
                        return null;
                    }
                }

                return _lastDoubleKeysLicenseDetails;
            }

            return null;
        }

        /// <summary>
        /// Checks only that the key parses under either scheme, trying the single-key format first;
        /// dates and tool code are not examined. Each failed attempt logs a warning, so a valid
        /// double key still logs one single-key warning.
        /// </summary>
        public bool IsLicenseStructureValid(string key)
        {
            try
            {
                //checking single key structure
                KeyValidationModel.GetLicenseDetails(key);
                return true;
            }
            catch (Exception exception)
            {
                Logger.Log(LogLevel.Warning, exception, "Single key license has incorrect format!");
            }

            try
            {
                //checking double key structure
                var licenseParser = new LicenseParser();
                licenseParser.GetLicenseDataFromLicenseCode(key);

                return true;
            }
            catch (Exception exception)
            {
                Logger.Log(LogLevel.Warning, exception, "Double key license has incorrect format!");
            }

            return false;
        }

        public bool IsSingleKeyLicenseStructureValidAndLicenseIsActive(string key)
        {
            return IsSingleKeyLicenseStructureValidAndLicenseIsActive(key, out _);
        }

        /// <summary>
        /// restoredLicenseInfo stays null only when parsing throws. A key that parses but is
        /// inactive returns false with the info still filled in.
        /// </summary>
        public bool IsSingleKeyLicenseStructureValidAndLicenseIsActive(string key, out RestoredLicenseInfo restoredLicenseInfo)
        {
            restoredLicenseInfo = null;
            try
            {
                restoredLicenseInfo = KeyValidationModel.GetLicenseDetails(key);
                return KeyValidationHelper.IsLicenseActive(
                    restoredLicenseInfo,
                    _licenseKeysLoader.GetCurrentDateForLicensing(),
                    _licenseKeysLoader.GetBuildDateTime());
            }
            catch (Exception exception)
            {
                Logger.Log(LogLevel.Warning, exception, "Invalid license key was entered!");
                return false;
            }
        }

        /// <summary>
        /// isSingleKeyLicense stays true only when the single-key check passes; otherwise it is
        /// false, even if the key also fails as a double key. The double-key branch looks at the
        /// license code alone and ignores any activation.
        /// </summary>
        public bool IsLicenseStructureValidAndLicenseIsActive(string key, out bool isSingleKeyLicense)
        {
            isSingleKeyLicense = true;

            if (IsSingleKeyLicenseStructureValidAndLicenseIsActive(key))
            {
                return true;
            }

            isSingleKeyLicense = false;

            try
            {
                var licenseParser = new LicenseParser();
                var restoredLicenseData = licenseParser.GetLicenseDataFromLicenseCode(key);

                LicenseCodesCheckHelper.CheckIsLicenseActive(
                    restoredLicenseData,
                    _licenseKeysLoader.GetCurrentDateForLicensing(),
                    _licenseKeysLoader.GetBuildDateTime());

                return restoredLicenseData.Tool == (int)_licenseToolCode;
            }
            catch (Exception exception)
            {
                Logger.Log(LogLevel.Warning, exception, "Invalid license key was entered!");
                return false;
            }
        }

        /// <summary>
        /// Checks existence only: a double key counts even without an activation key, and nothing
        /// is parsed.
        /// </summary>
        public bool IsSavedLicenseExists(out bool isSingleKeyLicense)
        {
            isSingleKeyLicense = true;
            var singleLicenseKey = _licenseKeysLoader.LoadSingleKeyLicense()?.Trim();
            if (!string.IsNullOrEmpty(singleLicenseKey))
            {
                return true;
            }

            var doubleLicenseKey = _licenseKeysLoader.LoadDoubleKeyLicense()?.Trim();
            if (!string.IsNullOrEmpty(doubleLicenseKey))
            {
                isSingleKeyLicense = false;
                return true;
            }

            return false;
        }

        /// <summary>
        /// With no single key saved, the double key is parsed even when it is null or empty, and
        /// the parser's handling of that input decides the result. Any parse failure returns false.
        /// </summary>
        public bool IsSavedKeyValid()
        {
            var singleLicenseKey = _licenseKeysLoader.LoadSingleKeyLicense()?.Trim();
            if (!string.IsNullOrEmpty(singleLicenseKey))
            {
                try
                {
                    //checking single key structure
                    KeyValidationModel.GetLicenseDetails(singleLicenseKey);
                    return true;
                }
                catch (Exception exception)
                {
                    Logger.Log(LogLevel.Warning, exception, "Single key license has incorrect format!");
                    return false;
                }
            }

            var doubleLicenseKey = _licenseKeysLoader.LoadDoubleKeyLicense()?.Trim();
            try
            {
                //checking double key structure
                var licenseParser = new LicenseParser();
                licenseParser.GetLicenseDataFromLicenseCode(doubleLicenseKey);

                return true;
            }
            catch (Exception exception)
            {
                Logger.Log(LogLevel.Warning, exception, "Double key license has incorrect format!");
                return false;
            }
        }

        /// <summary>
        /// Unlike IsSavedKeyValid, this also checks dates. It pushes freshly parsed details into
        /// the view model before the active check, so the view shows the saved license even when it
        /// has lapsed. The single-key branch does not compare a tool code.
        /// </summary>
        public bool IsSavedKeyValidAndLicenseIsActive()
        {
            var singleLicenseKey = _licenseKeysLoader.LoadSingleKeyLicense()?.Trim();

            if (!string.IsNullOrEmpty(singleLicenseKey))
            {
                try
                {
                    var restored = KeyValidationModel.GetLicenseDetails(singleLicenseKey);

                    var detailed = new LicenseDetails();

                    detailed.SetRestoredLicenseInfo(restored);

                    _licenseDetailsViewModel.SetDetails(detailed);

                    return KeyValidationHelper.IsLicenseActive(
                        restored,
                        _licenseKeysLoader.GetCurrentDateForLicensing(),
                        _licenseKeysLoader.GetBuildDateTime());
                }
                catch (Exception exception)
                {
                    Logger.Log(LogLevel.Warning, exception, "License key format error");
                    return false;
                }
            }

            var doubleLicenseKey = _licenseKeysLoader.LoadDoubleKeyLicense()?.Trim();
            var doubleLicenseActivationKey = _licenseKeysLoader.LoadDoubleKeyLicenseActivationKey()?.Trim();

            try
            {
                // A single helper validates the pair's structure, license dates and activation
                // dates. Any exception, including one caused by a missing key, returns false
                // without logging.
                LicenseCodesCheckHelper.CheckIsLicenseStructureValidAndLicenseIsActiveAndActivationIsActive(
                    doubleLicenseKey,
                    doubleLicenseActivationKey,
                    _licenseKeysLoader.GetCurrentDateForLicensing(),
                    _licenseKeysLoader.GetBuildDateTime(),
                    out var licenseData,
                    out var activationData);

                var doubled = new DoubleKeysLicenseDetails(licenseData, activationData);

                _licenseDetailsViewModel.SetDetails(doubled);

                return licenseData.Tool == (int)_licenseToolCode;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Prefers the single key; the result is null when neither key is saved.
        /// </summary>
        public string LoadSavedKey()
        {
            var singleLicenseKey = _licenseKeysLoader.LoadSingleKeyLicense()?.Trim();
            if (!string.IsNullOrEmpty(singleLicenseKey))
            {
                return singleLicenseKey;
            }

            var doubleLicenseKey = _licenseKeysLoader.LoadDoubleKeyLicense()?.Trim();
            return doubleLicenseKey;
        }

        /// <summary>
        /// Saving one scheme's key deletes the other scheme's key, so after either call only the
        /// scheme just saved remains.
        /// </summary>
        public void SaveSingleKeySerial(string key)
        {
            _licenseKeysLoader.SaveSingleKeySerial(key);
            _licenseKeysLoader.DeleteDoubleKeySerial();
        }

        public void SaveDoubleKeySerial(string key)
        {
            _licenseKeysLoader.SaveDoubleKeySerial(key);
            _licenseKeysLoader.DeleteSingleKeySerial();
        }

        public void DeleteAllSerials()
        {
            _licenseKeysLoader.DeleteSingleKeySerial();
            _licenseKeysLoader.DeleteDoubleKeySerial();
        }

        /// <summary>
        /// Returns true when an activation must be obtained; isRenew separates a lapsed activation
        /// (true) from a missing or malformed one (false). Traces: an inactive or unparsable
        /// license key gives false/false; no response code gives true/false; a malformed pair gives
        /// true/false; a pair whose license or activation check throws gives true/true; a tool
        /// mismatch gives false/false; passing every check gives false with isRenew still true.
        /// </summary>
        public bool IsActivationNeeded(out bool isRenew)
        {
            var doubleKey = _licenseKeysLoader.LoadDoubleKeyLicense()?.Trim();
            // The double key goes through the combined check, which tries it as a single key
            // first. A saved single key is not consulted here.
            if (!IsLicenseStructureValidAndLicenseIsActive(doubleKey, out var isTwoKeysLicense))
            {
                isRenew = false;
                return false;
            }

            var responseCode = _licenseKeysLoader.LoadDoubleKeyLicenseActivationKey()?.Trim();
            // Set before the try so that the inner catch, which signals a lapsed activation,
            // returns with isRenew true.
            isRenew = true;
            if (string.IsNullOrEmpty(responseCode))
            {
                //activation doesn't exist
                isRenew = false;
                return true;
            }

            try
            {
                //activation exists
                LicenseCodesCheckHelper.CheckIsKeysStructureValid(
                    doubleKey,
                    responseCode,
                    out var restoredLicenseData,
                    out var restoredResponseCodeData);

                try
                {
                    //activation is not expired
                    LicenseCodesCheckHelper.CheckIsLicenseIsActiveAndActivationIsActive(
                        restoredLicenseData,
                        restoredResponseCodeData,
                        _licenseKeysLoader.GetCurrentDateForLicensing(),
                        _licenseKeysLoader.GetBuildDateTime());

                    if (restoredLicenseData.Tool != (int)_licenseToolCode)
                    {
                        isRenew = false;
                        return false;
                    }
                }
                catch
                {
                    return true;
                }
            }
            catch
            {
                //incorrect format of key
                isRenew = false;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Requires a saved double key and throws InvalidOperationException otherwise. Parse, date
        /// and tool failures propagate as exceptions. The request key is built from the trimmed
        /// license key and the current licensing date.
        /// </summary>
        public string CreateRequestCode(out int licenseId)
        {
            var doubleLicenseKey = _licenseKeysLoader.LoadDoubleKeyLicense()?.Trim();
            if (string.IsNullOrEmpty(doubleLicenseKey))
            {
                throw new InvalidOperationException();
            }

            var licenseParser = new LicenseParser();
            var restoredLicenseData = licenseParser.GetLicenseDataFromLicenseCode(doubleLicenseKey);

            licenseId = restoredLicenseData.LicenseId;

            LicenseCodesCheckHelper.CheckIsLicenseActive(
                restoredLicenseData,
                _licenseKeysLoader.GetCurrentDateForLicensing(),
                _licenseKeysLoader.GetBuildDateTime());

            if (restoredLicenseData.Tool != (int)_licenseToolCode)
            {
                throw new LicenseCheckServiceException("License is generated for another product");
            }

            return ActivationsKeysHelper.CreateRequestKey(doubleLicenseKey, _licenseKeysLoader.GetCurrentDateForLicensing());
        }

        /// <summary>
        /// Validates a candidate response code against the saved double key before it is stored. It
        /// checks structure, ids and hashes, license dates, the response's own renewal limit and
        /// the tool code. A LicenseCheckException from the helpers is rewrapped as
        /// LicenseCheckServiceException; other exception types pass through unchanged.
        /// </summary>
        public void CheckIsResponseCodeStructureValidAndLicenseIsActive(string responseCode)
        {
            var doubleLicenseKey = _licenseKeysLoader.LoadDoubleKeyLicense()?.Trim();
            if (string.IsNullOrEmpty(doubleLicenseKey))
            {
                throw new InvalidOperationException();
            }

            try
            {
                LicenseCodesCheckHelper.CheckKeysStructureAndIdsAndHashes(
                    doubleLicenseKey,
                    responseCode,
                    out var restoredLicenseData,
                    out var restoredResponseCodeData,
                    _licenseKeysLoader.GetCurrentDateForLicensing());

                LicenseCodesCheckHelper.CheckIsLicenseActive(
                    restoredLicenseData,
                    _licenseKeysLoader.GetCurrentDateForLicensing(),
                    _licenseKeysLoader.GetBuildDateTime());

                // The limit is compared with the start of today: a limit of today 00:00 counts as
                // expired, while tomorrow 00:00 passes.
                if (restoredResponseCodeData.RenewActivationLimit <= _licenseKeysLoader.GetCurrentDateForLicensing().Date)
                {
                    throw new LicenseCheckServiceException("The Response code is expired.");
                }

                if (restoredLicenseData.Tool != (int)_licenseToolCode)
                {
                    throw new LicenseCheckServiceException("License is generated for another product");
                }
            }
            catch (LicenseCheckException licenseCheckException)
            {
                throw new LicenseCheckServiceException(licenseCheckException);
            }
        }

        /// <summary>
        /// Stricter than the previous check, because the helper also requires the activation itself
        /// to be active. The restored response data is discarded.
        /// </summary>
        public void CheckIsResponseCodeStructureValidAndLicenseIsActiveAndActivationIsActive(string responseCode)
        {
            var doubleLicenseKey = _licenseKeysLoader.LoadDoubleKeyLicense()?.Trim();
            if (string.IsNullOrEmpty(doubleLicenseKey))
            {
                throw new InvalidOperationException();
            }

            try
            {
                LicenseCodesCheckHelper.CheckIsLicenseStructureValidAndLicenseIsActiveAndActivationIsActive(
                    doubleLicenseKey,
                    responseCode,
                    _licenseKeysLoader.GetCurrentDateForLicensing(),
                    _licenseKeysLoader.GetBuildDateTime(),
                    out var restoredLicenseData,
                    out _);

                if (restoredLicenseData.Tool != (int)_licenseToolCode)
                {
                    throw new LicenseCheckServiceException("License is generated for another product");
                }
            }
            catch (LicenseCheckException licenseCheckException)
            {
                throw new LicenseCheckServiceException(licenseCheckException);
            }
        }

        /// <summary>
        /// Storing a response code removes any single key, leaving the double-key pair as the saved
        /// license.
        /// </summary>
        public void SaveResponseCode(string key)
        {
            _licenseKeysLoader.SaveDoubleKeyResponseCode(key);
            _licenseKeysLoader.DeleteSingleKeySerial();
        }

        /// <summary>
        /// Returns true once the current licensing time is past either renewal start, with
        /// tryToRenewInBackground true only inside the automatic window. Example: with the
        /// automatic start on day 10 and the manual start on day 20, day 5 gives false, day 15
        /// gives true/true and day 25 gives true/false. A license or activation that has already
        /// lapsed throws inside the helpers and is logged, giving false.
        /// </summary>
        public bool CheckIsRenewNeeded(out bool tryToRenewInBackground)
        {
            tryToRenewInBackground = false;

            // single key type is always valid
            if (_singleKeyDetails != null)
            {
                // Once this instance has parsed a single key, renewal is not reported, even if the
                // saved keys change later.
                return false;
            }

            var doubleLicenseKey = _licenseKeysLoader.LoadDoubleKeyLicense()?.Trim();
            var activationLicenseKey = _licenseKeysLoader.LoadDoubleKeyLicenseActivationKey()?.Trim();

            // if no renew key - no need to renew
            if (string.IsNullOrEmpty(doubleLicenseKey) || string.IsNullOrEmpty(activationLicenseKey))
            {
                return false;
            }

            try
            {
                LicenseCodesCheckHelper.CheckIsKeysStructureValid(
                    doubleLicenseKey,
                    activationLicenseKey,
                    out var restoredLicenseData,
                    out var restoredResponseCodeData);

                if (restoredLicenseData.Tool != (int)_licenseToolCode)
                {
                    throw new InvalidOperationException("Invalid tool code");
                }

                LicenseCodesCheckHelper.CheckIsLicenseIsActiveAndActivationIsActive(
                    restoredLicenseData,
                    restoredResponseCodeData,
                    _licenseKeysLoader.GetCurrentDateForLicensing(),
                    _licenseKeysLoader.GetBuildDateTime());

                var currentDate = _licenseKeysLoader.GetCurrentDateForLicensing();
                // The manual start is tested first, so once it has passed the background flag
                // stays false even though the automatic start has passed as well.
                if (currentDate > restoredResponseCodeData.RenewActivationManualStart)
                {
                    tryToRenewInBackground = false;
                    return true;
                }

                if (currentDate > restoredResponseCodeData.RenewActivationAutomaticStart)
                {
                    tryToRenewInBackground = true;
                    return true;
                }

                return false;
            }
            catch (Exception exception)
            {
                Logger.Log(LogLevel.Error, exception, "License check error");
                return false;
            }
        }

        public bool LoadBypassSslValidationFlag()
        {
            return _licenseKeysLoader.LoadBypassSslValidationFlag();
        }
    }
}
