// Stand-in for the single-key part of the maker's licence-checking library (Tordadex.VALVINEX.LicenseChecking.ValvinexSuite),
// which can't be had. It knows no key format, so no licence it is asked about is active.
using System;

namespace Tordadex.VALVINEX.LicenseChecking.ValvinexSuite
{
    public class RestoredLicenseInfo
    {
        public string LicenseType { get; set; }
        public string OrderId { get; set; }
        public DateTime LicenseStartDate { get; set; }
        public DateTime? LicenseEndDate { get; set; }
        public DateTime MaintenanceEndDate { get; set; }
        public string HolderOrganizationName { get; set; }
        public string HolderFirstName { get; set; }
        public string HolderLastName { get; set; }
    }

    public static class KeyValidationHelper
    {
        public static bool IsLicenseActive(RestoredLicenseInfo restoredLicenseInfo, DateTime currentDate, DateTime buildDate) => false;
    }
}
