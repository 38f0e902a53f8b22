// Stand-in for the maker's single-key reader (VALVINEX.Common.Utils.LicenseChecking.ValvinexSuite.KeyValidationModel),
// which can't be had. It knows no key format, so every key is refused.
using Tordadex.VALVINEX.LicenseChecking;
using Tordadex.VALVINEX.LicenseChecking.ValvinexSuite;

namespace VALVINEX.Common.Utils.LicenseChecking.ValvinexSuite
{
    public static class KeyValidationModel
    {
        public static bool IsValid(string key) => false;

        public static RestoredLicenseInfo GetLicenseDetails(string key)
        {
            throw new LicenseCheckException("License key has an unknown format.");
        }
    }
}
