/*
 * Synchronous license contract: read, set from a key for a user id, remove, and check order and
 * package enablement.
 */
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces
{
    public interface ILicenseService
    {
        LicenseDto GetLicense();
        LicenseDto SetLicense(string licenseKey, int userId);
        void RemoveLicense();
        bool IsOrderEnabled();
        bool IsPackageEnabled();
    }
}
