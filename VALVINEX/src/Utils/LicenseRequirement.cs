/*
 * Holds a module bit mask, and IsValid needs an active license that shares at least one bit with
 * it: ModuleFlags 6 with mask 4 passes, mask 1 fails, and mask 0 never passes.
 */
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Microsoft.AspNetCore.Authorization;

namespace VALVINEX.Utils
{
    public class LicenseRequirement : IAuthorizationRequirement
    {
        protected int moduleFlag;

        public LicenseRequirement(int moduleFlag)
        {
            this.moduleFlag = moduleFlag;
        }

        public virtual bool IsValid(LicenseDto license)
        {
            return license.IsActive && (license.ModuleFlags & moduleFlag) != 0;
        }
    }

}
