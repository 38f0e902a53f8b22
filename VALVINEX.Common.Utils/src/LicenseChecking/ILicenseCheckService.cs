/*
 * Declares the license operations a caller relies on: loading details and a bindable details view
 * model, checking key structure and active state, checking saved keys, and deciding on activation
 * or renewal. It also covers building a request code, checking response codes, saving or deleting
 * serials, and reading the SSL bypass flag, with several results reported through out parameters.
 */
namespace VALVINEX.Common.Utils.LicenseChecking
{
    public interface ILicenseCheckService
    {
        ILicenseDetails LoadLicenceDetails();

        LicenseDetailsViewModel LicenseDetailsViewModel { get; }

        bool IsLicensedActive();

        bool IsLicenseStructureValid(string key);

        bool IsLicenseStructureValidAndLicenseIsActive(string key, out bool isSingleKeyLicense);

        bool IsSavedLicenseExists(out bool isSingleKeyLicense);

        bool IsSavedKeyValid();

        bool IsSavedKeyValidAndLicenseIsActive();

        bool IsActivationNeeded( out bool isRenew);

        bool CheckIsRenewNeeded(out bool tryToRenewInBackground);

        string CreateRequestCode(out int licenseId);

        void CheckIsResponseCodeStructureValidAndLicenseIsActiveAndActivationIsActive(string responseCode);

        void CheckIsResponseCodeStructureValidAndLicenseIsActive(string responseCode);

        string LoadSavedKey();

        void SaveSingleKeySerial(string key);

        void SaveDoubleKeySerial(string key);

        void SaveResponseCode(string key);

        void DeleteAllSerials();

        bool LoadBypassSslValidationFlag();
    }
}
