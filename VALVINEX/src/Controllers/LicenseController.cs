/*
 * Reads, installs and removes the application license through the license service. Reading is open
 * to all three class-level roles. Installing and removing require Administrator, because
 * method-level roles are checked together with the class-level list.
 */
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using VALVINEX.Controllers.Params;
using VALVINEX.Utils;
using System.Security.Claims;

namespace VALVINEX.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(Roles = "Administrator,Engineer,Customer")]
    [AddHeader("Content-Security-Policy", "default-src 'none'")]
    public class LicenseController : ControllerBase
    {
        readonly ILicenseService LicenseService;
        readonly IUserService UserService;

        public LicenseController(ILicenseService licenseService, IUserService UserService)
        {
            LicenseService = licenseService;
            this.UserService = UserService;
        }

        [HttpGet]
        public LicenseDto GetLicense()
        {
            return LicenseService.GetLicense();
        }

        [HttpPost]
        [Authorize(Roles = "Administrator")]
        public LicenseDto SetLicense(SetLicenseParams license)
        {
            // The signed-in user's "id" claim is resolved through the user service to a user id,
            // which is passed to SetLicense together with the submitted key.
            var id = User.FindFirstValue("id");
            var userId = UserService.GetUserIdAsync(id).Result;
            return LicenseService.SetLicense(license.LicenseKey, userId);
        }

        [HttpDelete]
        [Authorize(Roles = "Administrator")]
        public void RemoveLicense()
        {
            // Returns nothing, so success is an empty response and any failure surfaces only as an
            // exception.
            LicenseService.RemoveLicense();
        }
    }
}
