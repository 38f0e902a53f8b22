/*
 * Reads the single stored license key from the database and caches it in memory, then decodes and
 * validates it on every GetLicense call to build a LicenseDto. IsOrderEnabled and IsPackageEnabled
 * both go through GetLicense, so they always re-check activity against the current time.
 * SetLicense and RemoveLicense write the Licenses table and clear the cached key, so the next
 * GetLicense reloads from the database. Each database access resolves AppDbContext from its own
 * service scope and disposes it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.Common;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;
using Tordadex.VALVINEX.LicenseChecking;
using Tordadex.ValvinexPackagerHub.LicenseChecking;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace VALVINEX.Services
{
    public class LicenseService : ILicenseService
    {
        /// <summary>
        /// Cached key; null means not loaded yet, so when the table is empty every GetLicense call
        /// queries the database again.
        /// </summary>
        private string licenseKey;
        private readonly IServiceScopeFactory ServiceScopeFactory;

        public LicenseService(IServiceScopeFactory ServiceScopeFactory)
        {
            this.ServiceScopeFactory = ServiceScopeFactory;
        }

        public LicenseDto GetLicense()
        {
            if (licenseKey == null)
            {
                using (var scope = ServiceScopeFactory.CreateScope())
                {
                    var DbContext = scope.ServiceProvider.GetRequiredService<AppDbContext>();
                    // No ordering is applied, so when several rows exist the key of whichever row
                    // the query returns first is used.
                    licenseKey = DbContext.Licenses.Select(l => l.LicenseKey).FirstOrDefault();
                }
            }

            if (licenseKey == null)
            {
                return new LicenseDto
                {
                    IsActive = false
                };
            }
            else
            {
                // Only the cached key is reused; activity is recomputed from the current time on
                // each call.
                bool isActive = KeyValidationHelper_PPHub.IsLicenseStructureValidAndLicenseIsActive(licenseKey, DateTime.Now, DateTime.Now, 0);
                RestoredLicenseInfo_PPHub licenseInfo = LicenseReaderHelper_PPHub.GetLicenseInfoFromLicenseCode(licenseKey);

                // A type that is not an integer yields an inactive license with every other field
                // left unset.
                if (!int.TryParse(licenseInfo.LicenseType, out int licenseType))
                    return new LicenseDto { IsActive = false };

                // A numeric type outside 0 to 2 still returns all decoded details, with
                // LicenseType set to "Unsupported license type", but marks the license inactive.
                isActive = isActive && licenseType >= 0 && licenseType <= 2;

                return new LicenseDto
                {
                    LicenseId = licenseInfo.OrderId,
                    ExpirationDate = licenseInfo.LicenseEndDate,
                    StartDate = licenseInfo.LicenseStartDate,
                    LicenseType = licenseType switch
                    {
                        0 => "Trial",
                        1 => "Subscription, Enterprise",
                        2 => "Subscription, Service Provider",
                        _ => "Unsupported license type"
                    },
                    IsOrderEnabled = (licenseInfo.ModulesFlags & ModuleFlags_PPHub.ApplicationMonitor) > 0,
                    IsPackageEnabled = (licenseInfo.ModulesFlags & ModuleFlags_PPHub.PackageCompliance) > 0,
                    IsActive = isActive,
                    DaysLeft = licenseInfo.LicenseDaysLeft,
                    ModuleFlags = licenseInfo.ModulesFlags,
                    HolderName = $"{licenseInfo.HolderOrganizationName} ({licenseInfo.HolderFirstName} {licenseInfo.HolderLastName})"
                };
            }
        }

        public bool IsOrderEnabled()
        {
            var license = GetLicense();
            return license.IsActive && license.IsOrderEnabled;
        }

        public bool IsPackageEnabled()
        {
            var license = GetLicense();
            return license.IsActive && license.IsPackageEnabled;
        }

        public void RemoveLicense()
        {
            using (var scope = ServiceScopeFactory.CreateScope())
            {
                var DbContext = scope.ServiceProvider.GetRequiredService<AppDbContext>();
                // Deletes every license row, not only the first, so no stale key can be picked up
                // by GetLicense.
                DbContext.Licenses.ToList().ForEach(l => DbContext.Remove(l));
                // Clearing the cache makes the next GetLicense read the now empty table and report
                // the license inactive.
                this.licenseKey = null;
                DbContext.SaveChanges();
            }
        }

        public LicenseDto SetLicense(string licenseKey, int userId)
        {
            
            // Rejects a malformed key before any database work; an expired but well-formed key is
            // rejected just after.
            if (!KeyValidationHelper_PPHub.IsKeyStructureValid(licenseKey))
                throw new BusinesException("License key is invalid");
            var isActive = KeyValidationHelper_PPHub.IsLicenseStructureValidAndLicenseIsActive(licenseKey, DateTime.Now, DateTime.Now, 0);

            if (!isActive)
                throw new BusinesException("This license key has expired. Please renew the license.");

            using (var scope = ServiceScopeFactory.CreateScope())
            {
                var DbContext = scope.ServiceProvider.GetRequiredService<AppDbContext>();
                // Overwrites the existing row when there is one, so the table keeps a single
                // license rather than gaining a second row.
                var license = DbContext.Licenses.FirstOrDefault();
                if (license == null)
                {
                    license = new License
                    {
                        Created = DateTime.Now,
                        CreatedById = userId,
                        LicenseKey = licenseKey
                    };

                    DbContext.Add(license);
                }
                else
                {
                    license.Modified = DateTime.Now;
                    license.ModifiedById = userId;
                    license.LicenseKey = licenseKey;
                    DbContext.Update(license);
                }

                // The cache is cleared and changes are saved before GetLicense runs, so the reload
                // in GetLicense's own scope reads the key just stored.
                this.licenseKey = null;
                DbContext.SaveChanges();
                return GetLicense();
            }
        }
    }
}
