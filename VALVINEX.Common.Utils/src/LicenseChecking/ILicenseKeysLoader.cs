namespace VALVINEX.Common.Utils.LicenseChecking
{
   using System;

   /// <summary>
    /// License keys access provider
    /// </summary>
    public interface ILicenseKeysLoader
    {
        /// <summary>
        /// Reads single key license previously stored in Registry from CurrentUser root.
        /// Throws an exception ControlledException if data is not found in Registry or VALVINEX Application Data Folder.
        /// </summary>
        /// <returns>
        /// Single key that has been read from Registry
        /// </returns>
        /// <exception cref="ControlledException">
        /// Throws an exception ControlledException if data is not found in Registry or VALVINEX Application Data Folder.
        /// </exception>
        string LoadSingleKeyLicense();

        /// <summary>
        /// Reads double key license serial number previously stored in Registry from CurrentUser root.
        /// </summary>
        /// <returns>
        /// Serial Key passed to license service to verify against (first part of key, e.g. sn part of serial).
        /// Number of packages remaining will be calculated at this step.
        /// </returns>
        string LoadDoubleKeyLicense();

        /// <summary>
        /// Reads double key license activation code previously stored in Registry from CurrentUser root.
        /// </summary>
        /// <returns>
        /// Activation Key passed to license service to verify against (second part of key, e.g. serial activation code).
        /// </returns>
        string LoadDoubleKeyLicenseActivationKey();

        /// <summary>
        /// Gets the date when dll file was last modified.
        /// </summary>
        /// <returns>
        /// The build date.
        /// </returns>
        DateTime GetBuildDateTime();

        /// <summary>
        /// Gets the date time of the current system.
        /// </summary>
        /// <returns>
        /// A <see cref="DateTime"/> object.
        /// </returns>
        DateTime GetCurrentDateForLicensing();

        /// <summary>
        /// Saves single key to file (IsolatedStorage).
        /// </summary>
        /// <param name="key">
        /// Single key to save.
        /// </param>
        void SaveSingleKeySerial(string key);

        /// <summary>
        /// Saves double key serial to file (IsolatedStorage).
        /// </summary>
        /// <param name="key">
        /// Double key serial to save.
        /// </param>
        void SaveDoubleKeySerial(string key);

        /// <summary>
        /// Saves double key response/activation code to file (IsolatedStorage).
        /// </summary>
        /// <param name="key">
        /// Double key response/activation code to be saved.
        /// </param>
        void SaveDoubleKeyResponseCode(string key);

        /// <summary>
        /// Deletes single key from file (IsolatedStorage).
        /// </summary>
        void DeleteSingleKeySerial();

        /// <summary>
        /// Deletes double key from file (IsolatedStorage).
        /// </summary>
        void DeleteDoubleKeySerial();

        /// <summary>
        /// Load the flag that stores the SSL certification validation settings.
        /// </summary>
        /// <returns>
        /// true - if ignoring is valid
        /// false - if strict ssl certification validation is required
        /// </returns>
        bool LoadBypassSslValidationFlag();
    }
}
