/*
 * ASP.NET Core API controller for packages under api/Package. It covers OData-style listing,
 * reading, creating and updating packages from raw JSON bodies, deliveries, removal, attribute
 * templates, order links, notification subscriptions and lookup lists of attribute values. Each
 * action takes the caller's "id" claim from HttpContext.User and either passes it on directly or
 * turns it into a numeric user id through userService first. The work is then delegated to the
 * injected package, storage, project or notification service. The controller keeps no state of its
 * own beyond those services, so actions can be called in any order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Core;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Notification;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Order;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Package;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Storage;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.User;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Services.Utils;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.Common;
using Microsoft.AspNet.OData;
using Microsoft.AspNet.OData.Extensions;
using Microsoft.AspNet.OData.Query;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using VALVINEX.Utils;

namespace VALVINEX.Controllers
{
    /// <summary>
    /// Every action needs one of the three listed roles and the PackageModule policy. An
    /// action-level Authorize adds its own requirement on top, so an action marked
    /// Administrator,Engineer rejects Customer callers even though the class allows them.
    /// </summary>
    [ApiExplorerSettings(IgnoreApi = false)]
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(Roles = "Administrator,Engineer,Customer", Policy = "PackageModule")]
    [AddHeader("Content-Security-Policy", "default-src 'none'")]
    public class PackageController : ODataController
    {
        /// <summary>
        /// Injected services are assigned once in the constructor and never reassigned, because
        /// they are readonly.
        /// </summary>
        private readonly IPackageService packageService;
        private readonly IStorageService storageService;
        private readonly IUserService userService;
        private readonly IProjectService projectService;
        private readonly INotificationService _notificationService;

        public PackageController(IPackageService packageService, IStorageService storageService, IUserService userService, IProjectService projectService, INotificationService notificationService)
        {
            this.packageService = packageService;
            this.storageService = storageService;
            this.userService = userService;
            this.projectService = projectService;
            _notificationService = notificationService;
        }

        [HttpGet]
        public async Task<IEnumerable<PackageShortData>> GetPackages(ODataQueryOptions<PackageShortData> options)
        {
            // These defaults are changed on the query context for this call so that $count,
            // $orderby and $filter in the request are accepted when the service applies the
            // options.
            options.Context.DefaultQuerySettings.EnableCount = true;
            options.Context.DefaultQuerySettings.EnableOrderBy = true;
            options.Context.DefaultQuerySettings.EnableFilter = true;

            // The claim named "id" is passed to the services in the parameter slot the code calls
            // email.
            var email = HttpContext.User.FindFirstValue("id");

            var packagesData = await packageService.GetAll(options, email);
            // PageResult carries the page items, the next-page link and the total count. The link
            // is built from $top, or from 10 when no $top was sent, so $top=25 produces a link for
            // the following 25 items.
            return new PageResult<PackageShortData>(packagesData.Packages, Request.GetNextPageLink(options?.Top?.Value ?? 10), packagesData.TotalCount);
        }

        [HttpGet("{id}")]
        public async Task<PackageDto> GetPackage(int id)
        {
            var email = HttpContext.User.FindFirstValue("id");
            // The claim value is first resolved to a numeric user id, because GetPackage takes
            // that id rather than the claim itself.
            var userId = await userService.GetUserIdAsync(email);
            return await packageService.GetPackage(id, userId);
        }

        [HttpGet("{id}/data")]
        public async Task<PackageData> GetPackageData(int id)
        {
            var email = HttpContext.User.FindFirstValue("id");
            var userId = await userService.GetUserIdAsync(email);
            return await packageService.GetPackageData(id, userId);
        }


        [HttpGet("client/{id}")]
        public async Task<IEnumerable<PackageShortData>> GetByClientId(int id)
        {
            var email = HttpContext.User.FindFirstValue("id");
            // Null options means no OData query is applied here. The client id goes in the third
            // argument, and only the package list is returned; TotalCount is dropped.
            var packagesData = await packageService.GetAll(null, email, id);
            return packagesData.Packages;
        }

        /// <summary>
        /// Narrows the class-level roles, so only Administrator or Engineer may create packages.
        /// </summary>
        [Authorize(Roles = "Administrator,Engineer")]
        [HttpPost]
        public async Task<PackageDto> CreatePackage(int? order)
        {
            // The body is read manually instead of through model binding. Its "general" section
            // becomes PackageGeneralData and its "package" section goes through
            // ObjectData.FromJson.
            var json = JsonUtils.GetObject(Request.Body);
            var generalData = json.SelectToken("general").ToObject<PackageGeneralData>();

            // The "as JObject" cast yields null when "package" is absent or is not a JSON object.
            var packageData = ObjectData.FromJson(json.SelectToken("package") as JObject);


            var email = HttpContext.User.FindFirstValue("id");
            var userId = await userService.GetUserIdAsync(email);
            return await packageService.CreatePackage(generalData, packageData, order, userId);
        }

        [HttpGet("projects")]
        public async Task<IEnumerable<ListItem>> GetProjects(int? company)
        {
            var email = HttpContext.User.FindFirstValue("id");
            return await projectService.GetAvailableProjects(email, company);
        }

        [HttpGet("{id}/repository")]
        public async Task<Repository> GetPackageRepository(int id)
        {
            // No user lookup happens here; the repository is requested by package id alone.
            return await packageService.PackageRepository(id);
        }

        [HttpGet("{id}/lastdelivery")]
        public async Task<PackageDeliveryFoldersStructureDto> GetPackageLastDeliveryFolders(int id)
        {
            return await packageService.GetLastDelivery(id);
        }

        [HttpPost("{id}/delivery")]
        [Authorize(Roles = "Administrator,Engineer")]
        public async Task<PackageDeliveryShortDto> CreateDelivery(int id, PackageDeliveryShortDto deliveryDto)
        {
            // The delivery DTO is bound from the request body and returned as the service produces
            // it.
            return await packageService.CreateDelivery(id, deliveryDto);
        }

        [HttpPut("{id}/delivery/{deliveryId}")]
        [Authorize(Roles = "Administrator,Engineer")]
        public async Task<PackageDeliveryUpdateDto> UpdateDelivery(int id, int deliveryId, PackageDeliveryUpdateDto deliveryDto)
        {
            return await packageService.UpdateDelivery(id, deliveryId, deliveryDto);
        }

        [HttpPut("{id}")]
        [Authorize(Roles = "Administrator,Engineer")]
        public async Task<PackageDto> UpdatePackage(int id)
        {
            // This is a partial update: each section may be missing, in which case null goes to
            // UpdatePackage for that section.
            var json = JsonUtils.GetObject(Request.Body);
            JObject generalObj = json.SelectToken("general") as JObject;
            var packageGeneralData = generalObj?.ToObject<PackageGeneralData>();
            // TrackChanges gets the raw JObject the typed object was built from, so the object is
            // paired with exactly the JSON the client sent.
            packageGeneralData?.TrackChanges(generalObj);

            JObject packageObj = json.SelectToken("package") as JObject;
            var packageData = packageObj?.ToObject<PackageObject>();
            packageData?.TrackChanges(packageObj);

            var email = HttpContext.User.FindFirstValue("id");
            var userId = await userService.GetUserIdAsync(email);
            return await packageService.UpdatePackage(id, packageGeneralData, packageData, userId);
        }

        [HttpPut("{id}/foldersflags")]
        public async Task<PackageDto> UpdatePackageFoldersFlags(int id, PackageFolderAttributeDto[] flags)
        {
            var email = HttpContext.User.FindFirstValue("id");
            var userId = await userService.GetUserIdAsync(email);
            // The flags are written first and the package is read afterwards, so the returned DTO
            // reflects the new flags.
            await packageService.UpdatePackageFoldersFlags(id, flags);
            return await packageService.GetPackage(id, userId);
        }

        [Authorize(Roles = "Administrator,Engineer")]
        [HttpDelete("{id}")]
        public async Task<bool> RemovePackage(int id, bool operational, bool delivery)
        {
            var email = HttpContext.User.FindFirstValue("id");
            var userId = await userService.GetUserIdAsync(email);
            return await packageService.RemovePackage(id, userId, operational, delivery);
        }

        [Authorize(Roles = "Administrator,Engineer")]
        [HttpPut("{id}/removing")]
        public async Task SetPackageAsRemoving(int id, bool operational, bool delivery)
        {
            var email = HttpContext.User.FindFirstValue("id");
            var userId = await userService.GetUserIdAsync(email);
            // Passes the package id and resolved user id to SetPackageAsRemoving; the progress can
            // then be polled through the rstatus endpoint.
            await packageService.SetPackageAsRemoving(id, userId);
        }

        [HttpGet("{id}/base")]
        public async Task<IEnumerable<AttTemplateDto>> GetBaseAttributes(int id)
        {
            // Uses the template id derived from the package's project, unlike GetAttributes, which
            // asks for the package's own template id.
            var templateId = await packageService.GetProjectPackageTemplateId(id);
            // With no template id the request fails with NotFoundEntityException instead of
            // returning an empty list.
            if (!templateId.HasValue)
                throw new NotFoundEntityException("Package type is not found");
            var attributes = await storageService.GetAttributesAsync(templateId.Value);
            // Keeps only required attributes and turns the filtered sequence into a list before
            // returning it.
            return attributes.Where(a => a.IsRequired).ToList();
        }

        [HttpGet("{id}/attributes")]
        public async Task<IEnumerable<AttTemplateDto>> GetAttributes(int id)
        {
            var templateId = await packageService.GetPackageTemplateId(id);
            if (!templateId.HasValue)
                throw new NotFoundEntityException("Package type is not found");
            return await storageService.GetAttributesAsync(templateId.Value);
        }

        [HttpGet("{id}/links")]
        public async Task<IEnumerable<OrderRelationItem>> GetLinks(int id)
        {
            return await packageService.GetLinks(id);
        }

        [HttpGet("from/order/{orderId}")]
        public async Task<PackageData> CopyOrderDataToPackage(int orderId)
        {
            var email = HttpContext.User.FindFirstValue("id");
            // Resolves the caller with GetUserValue rather than GetUserIdAsync and passes that
            // value to the copy. The endpoint is a GET that returns the built PackageData to the
            // client.
            var userValue = await userService.GetUserValue(email);
            return await packageService.CopyOrderDataToPackage(orderId, userValue);
        }

        [HttpGet("order/{orderId}/search")]
        public async Task<List<PackageShortData>> SearchPackageForOrderLink(int orderId, [FromQuery] string term, [FromQuery] bool allowEmptyTerm = false)
        {
            // term and allowEmptyTerm come from the query string; allowEmptyTerm is false when the
            // client omits it.
            return await packageService.SearchPackageForOrderLink(orderId, term, allowEmptyTerm);
        }

        [HttpGet("{id}/info")]
        public async Task<PackageData> GetPackageInfo(int id)
        {
            var email = HttpContext.User.FindFirstValue("id");
            var userId = await userService.GetUserIdAsync(email);
            return await packageService.GetPackageInfo(id, userId);
        }

        [HttpGet("{id}/rstatus")]
        public async Task<OrderJobStatus> RemovingPackageStatus(int id)
        {
            return await packageService.GetRemovingStatus(id);
        }


        [HttpGet("{packageId}/subscribers")]
        public async Task<IEnumerable<SubscriptionListItem>> GetPackageSubscribers(int packageId)
        {
            var email = HttpContext.User.FindFirstValue("id");
            // A false third argument requests the full subscriber list; CheckIfUserSubscribed
            // passes true for the current user's own entry.
            return await _notificationService.GetPackageSubscribersAsync(packageId, email, false);
        }

        [HttpPost("{packageId}/subscriber")]
        public async Task<SubscriptionDto> CreatePackageSunbscriber(int packageId, SubscriptionDto subscriber)
        {
            var currentUserEmail = HttpContext.User.FindFirstValue("id");

            // From the posted subscriber only UserId is used, together with the caller's claim
            // value.
            return await _notificationService.CreatePackageSubscriberAsync(packageId, currentUserEmail, subscriber.UserId);
        }

        [HttpDelete("{packageId}/subscriber/{subscribtionId}")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task DeleteSubscriber(int packageId, int subscribtionId)
        {
            var currentUserEmail = HttpContext.User.FindFirstValue("id");
            await _notificationService.DeletePackageSubscriberAsync(packageId, currentUserEmail, subscribtionId);
        }

        [HttpGet("{packageId}/subscriber/findavailable")]
        public async Task<IEnumerable<UserListItem>> FindAvailableSubscribers(int packageId, string term)
        {
            var email = HttpContext.User.FindFirstValue("id");
            return await _notificationService.FindAvailableSubscriberForPackageAsync(packageId, email, term);
        }

        [HttpGet("{packageId}/subscriber/current")]
        public async Task<SubscriptionListItem> CheckIfUserSubscribed(int packageId)
        {
            var email = HttpContext.User.FindFirstValue("id");
            var subscriber = await _notificationService.GetPackageSubscribersAsync(packageId, email, true);
            // Returns the first matching subscription, or null when the caller has none.
            return subscriber.FirstOrDefault();
        }

        [HttpPost("{packageId}/subscriber/current")]
        public async Task<SubscriptionDto> SubscribeCurrentUser(int packageId)
        {
            var email = HttpContext.User.FindFirstValue("id");
            return await _notificationService.SubscribeCurrentUserForPackageAsync(packageId, email);
        }

        [HttpDelete("{packageId}/subscriber/current")]
        public async Task UnsubscribeCurrentUser(int packageId)
        {
            var email = HttpContext.User.FindFirstValue("id");
            await _notificationService.UnsubscribeCurrentUserFromPackageAsync(packageId, email);
        }

        [HttpGet("packagingTechnologies")]
        public async Task<List<string>> GetPackagingTechnologies(int? organizationId, int? projectId)
        {
            var email = HttpContext.User.FindFirstValue("id");
            // The service takes projectId before organizationId, the reverse of this action's
            // parameter order; the three actions below follow the same pattern.
            return await packageService.GetPackagingTechnologiesAsync(projectId, organizationId, email);
        }

        [HttpGet("supportedOs")]
        public async Task<List<string>> GetSupportedOs(int? organizationId, int? projectId)
        {
            var email = HttpContext.User.FindFirstValue("id");
            return await packageService.GetSupportedOsAsync(projectId, organizationId, email);
        }

        [HttpGet("architectures")]
        public async Task<List<string>> GetArchitectures(int? organizationId, int? projectId)
        {
            var email = HttpContext.User.FindFirstValue("id");
            return await packageService.GetArchitecturesAsync(projectId, organizationId, email);
        }

        [HttpGet("rebootes")]
        public async Task<List<string>> GetRebootValues(int? organizationId, int? projectId)
        {
            var email = HttpContext.User.FindFirstValue("id");
            return await packageService.GetRebootValues(projectId, organizationId, email);
        }

        [HttpGet("authors")]
        public async Task<List<string>> GetAuthorsListAsync(int? organizationId, int? projectId)
        {
            var email = HttpContext.User.FindFirstValue("id");
            // Author values come from the generic user-attribute lookup, selected by the attribute
            // name "Author".
            return await packageService.GetUserAttributeValuesAsync(projectId, organizationId, email, "Author");
        }
    }
}
