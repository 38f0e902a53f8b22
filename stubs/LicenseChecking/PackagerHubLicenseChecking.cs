// Stand-in for the maker's licence-checking library (Tordadex.ValvinexPackagerHub.LicenseChecking), which
// can't be had. It knows no key format, so every key is refused: no structure is valid and no licence is active.
using System;

namespace Tordadex.ValvinexPackagerHub.LicenseChecking
{
    public static class ModuleFlags_PPHub
    {
        public const int ApplicationMonitor = 1;
        public const int PackageCompliance = 2;
    }

    public class RestoredLicenseInfo_PPHub
    {
        public string LicenseType { get; set; }
        public string OrderId { get; set; }
        public DateTime? LicenseStartDate { get; set; }
        public DateTime? LicenseEndDate { get; set; }
        public int? LicenseDaysLeft { get; set; }
        public int ModulesFlags { get; set; }
        public string HolderOrganizationName { get; set; }
        public string HolderFirstName { get; set; }
        public string HolderLastName { get; set; }
    }

    public static class KeyValidationHelper_PPHub
    {
        public static bool IsKeyStructureValid(string licenseKey) => false;

        public static bool IsLicenseStructureValidAndLicenseIsActive(string licenseKey, DateTime currentDate, DateTime buildDate, int gracePeriodDays) => false;
    }

    public static class LicenseReaderHelper_PPHub
    {
        public static RestoredLicenseInfo_PPHub GetLicenseInfoFromLicenseCode(string licenseCode)
        {
            throw new FormatException("License key has an unknown format.");
        }
    }
}
