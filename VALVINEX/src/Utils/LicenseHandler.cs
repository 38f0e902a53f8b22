/*
 * Authorization handler that fetches the current license from the injected service on every check.
 * It succeeds the requirement only when the requirement accepts that license.
 */
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Authorization;
using System.Threading.Tasks;

namespace VALVINEX.Utils
{
    public class LicenseHandler : AuthorizationHandler<LicenseRequirement>
    {
        ILicenseService LicenseService;

        public LicenseHandler(ILicenseService licenseService)
        {
            LicenseService = licenseService;
        }

        protected override Task HandleRequirementAsync(AuthorizationHandlerContext context, LicenseRequirement requirement)
        {

            // On failure it neither succeeds nor calls Fail, so the requirement stays unmet unless
            // another handler succeeds it.
            if (requirement.IsValid(LicenseService.GetLicense()))
                context.Succeed(requirement);

            return Task.CompletedTask;
        }
    }

}
