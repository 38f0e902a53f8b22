// Stand-in for the licence-code and activation-code part of the maker's licence-checking library
// (Tordadex.VALVINEX.LicenseChecking.LicenseServer), which can't be had. It knows no code format, so every
// licence code and response code is refused, and no licence or activation is active.
using System;

namespace Tordadex.VALVINEX.LicenseChecking.LicenseServer
{
    public class RestoredLicenseData
    {
        public int Tool { get; set; }
        public int LicenseId { get; set; }
        public int Type { get; set; }
        public int Audience { get; set; }
        public int Period { get; set; }
        public int PeriodQuantity { get; set; }
        public DateTime LicenseStartDate { get; set; }
        public DateTime? LicenseEndDate { get; set; }
        public DateTime MaintenanceEndDate { get; set; }
        public string HolderOrganization { get; set; }
        public string HolderPerson { get; set; }
    }

    public class RestoredResponseCodeData
    {
        public DateTime RenewActivationLimit { get; set; }
        public DateTime RenewActivationManualStart { get; set; }
        public DateTime RenewActivationAutomaticStart { get; set; }
    }

    public class LicenseParser
    {
        public RestoredLicenseData GetLicenseDataFromLicenseCode(string licenseCode)
        {
            throw new LicenseCheckException("License code has an unknown format.");
        }
    }

    public static class LicenseCodesCheckHelper
    {
        public static void CheckIsKeysStructureValid(string licenseCode, string responseCode, out RestoredLicenseData restoredLicenseData, out RestoredResponseCodeData restoredResponseCodeData)
        {
            throw new LicenseCheckException("License code or response code has an unknown format.");
        }

        public static void CheckKeysStructureAndIdsAndHashes(string licenseCode, string responseCode, out RestoredLicenseData restoredLicenseData, out RestoredResponseCodeData restoredResponseCodeData, DateTime currentDate)
        {
            CheckIsKeysStructureValid(licenseCode, responseCode, out restoredLicenseData, out restoredResponseCodeData);
        }

        public static void CheckIsLicenseActive(RestoredLicenseData restoredLicenseData, DateTime currentDate, DateTime buildDate)
        {
            throw new LicenseCheckException("License is not active.");
        }

        public static void CheckIsLicenseIsActiveAndActivationIsActive(RestoredLicenseData restoredLicenseData, RestoredResponseCodeData restoredResponseCodeData, DateTime currentDate, DateTime buildDate)
        {
            throw new LicenseCheckException("License or its activation is not active.");
        }

        public static void CheckIsLicenseStructureValidAndLicenseIsActiveAndActivationIsActive(string licenseCode, string responseCode, DateTime currentDate, DateTime buildDate, out RestoredLicenseData restoredLicenseData, out RestoredResponseCodeData restoredResponseCodeData)
        {
            CheckIsKeysStructureValid(licenseCode, responseCode, out restoredLicenseData, out restoredResponseCodeData);
        }
    }

    public static class ActivationsKeysHelper
    {
        public static string CreateRequestKey(string licenseCode, DateTime currentDate)
        {
            throw new LicenseCheckException("License code has an unknown format.");
        }
    }
}
