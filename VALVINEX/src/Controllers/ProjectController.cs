/*
 * Exposes the HTTP API under api/Project for administering projects and the things attached to
 * them: repositories, packages, members, folder templates, order types and their workflows,
 * automations, attribute templates, documents, order email templates and business rules. Each
 * action is a thin adapter that reads route, query, form or raw body values and maps string route
 * segments to typed values. Many actions resolve the caller from the "id" claim through
 * IUserService, and each hands the request to one of eight injected services that do the work.
 * Listing actions turn on OData count, order-by and filter, then wrap results in PageResult; some
 * apply the query options here and others let the service page. The only per-instance state is the
 * injected services.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Common;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Core;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.BusinessRules;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Order;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Package;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Project;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Storage;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.User;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Workflow;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Settings;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Services.Utils;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.Common;
using Microsoft.AspNet.OData;
using Microsoft.AspNet.OData.Extensions;
using Microsoft.AspNet.OData.Query;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using VALVINEX.Utils;

namespace VALVINEX.Controllers
{
    /// <summary>
    /// The [controller] token makes every route below start with api/Project. The AddHeader
    /// attribute is given a Content-Security-Policy value of default-src 'none', and the controller
    /// is hidden from API explorer output. Each action sets its own role requirement, and most
    /// writes are limited to Administrator.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]

    [AddHeader("Content-Security-Policy", "default-src 'none'")]
    [ApiExplorerSettings(IgnoreApi = true)]
    public class ProjectController : ControllerBase
    {
        /// <summary>
        /// These services are injected once per controller instance and only read afterwards.
        /// Project and repository calls go to _projectService, order types and workflows go to
        /// _workflowService, and attribute templates go to _storageService.
        /// </summary>
        private readonly IProjectService _projectService;
        private readonly IPackageService _packageService;
        private readonly IStorageService _storageService;
        private readonly IWorkflowService _workflowService;
        private readonly IOrderService _orderService;
        private readonly IUserService _userService;
        private readonly IProjectDocumentService _projectDocumentService;
        private readonly IBusinessRuleService _businessRuleService;

        /// <summary>
        /// This is a public const so it can be the argument of RequestSizeLimit on
        /// CreateUploadedDocument, because attribute arguments must be compile-time constants.
        /// </summary>
        public const long UploadedDocumentSizeLimitBytes = 209715200L; //200MB

        /// <summary>
        /// The constructor only stores its arguments and does no validation, so a null dependency
        /// surfaces later at the first call that uses it.
        /// </summary>
        public ProjectController(
            IProjectService projectService,
            IPackageService packageService,
            IStorageService storageService,
            IWorkflowService workflowService,
            IOrderService orderService,
            IUserService userService,
            IProjectDocumentService projectDocumentService,
            IBusinessRuleService businessRuleService)
        {
            _projectService = projectService;
            _packageService = packageService;
            _storageService = storageService;
            _workflowService = workflowService;
            _orderService = orderService;
            _userService = userService;
            _projectDocumentService = projectDocumentService;
            _businessRuleService = businessRuleService;

        }

        #region Projects
        [HttpPost]
        [Authorize(Roles = "Administrator")]
        public async Task<ProjectShortData> AddProject(ProjectShortData project)
        {
            // The value of the "id" claim is what this controller treats as the caller's email.
            // Here the synchronous GetUserId turns it into the numeric id that AddProject records
            // against the new project.
            var userEmail = HttpContext.User.FindFirstValue("id");
            var userId = _userService.GetUserId(userEmail);
            return await _projectService.AddProject(project, userId);
        }

        [HttpPost("{id}")]
        [Authorize(Roles = "Administrator")]
        public async Task<ProjectShortData> CopyProject(int id, ProjectShortData project)
        {
            // The route id names the project to copy, and the body supplies the short data for the
            // new project.
            return await _projectService.CopyProject(id, project);
        }

        [HttpGet("{id}")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<ProjectData> GetProject(int id, bool? checkAccess = false)
        {
            // Access checking is forced on for anyone who is not an Administrator. An
            // Administrator gets it only by passing checkAccess=true. For example, an Engineer
            // calling api/Project/5 gets checkAccess=true and their own userId. An Administrator
            // calling without the flag gets checkAccess=false and a null userId, so the service is
            // told not to restrict by user.
            int? userId = null;
            if (checkAccess == true || !HttpContext.User.IsInRole("Administrator"))
            {
                checkAccess = true;
                var userEmail = HttpContext.User.FindFirstValue("id");
                userId = _userService.GetUserId(userEmail);
            }
            return await _projectService.GetProject(id, checkAccess, userId);
        }

        [HttpPut("{id}")]
        [Authorize(Roles = "Administrator")]
        public async Task<ProjectData> UpdateProject(int id, ProjectData project)
        {
            // The route id overwrites any Id in the body, so the URL alone decides which project
            // is updated.
            project.Id = id;
            return await _projectService.UpdateProject(project);
        }

        [HttpDelete("{projectId}")]
        [Authorize(Roles = "Administrator")]
        public async Task RemoveProject(int projectId)
        {
            var userEmail = HttpContext.User.FindFirstValue("id");
            // The caller's id is resolved so that the service receives the acting user along with
            // the project to remove.
            var userId = await _userService.GetUserIdAsync(userEmail);
            await _projectService.RemoveProjectAsync(projectId, userId);
        }

        [HttpGet("projects")]
        [Authorize(Roles = "Administrator")]
        public PageResult<ProjectListItem> GetProjects(ODataQueryOptions<ProjectListItem> options)
        {
            // These three flags let a client use $count, $orderby and $filter on this listing. The
            // same block recurs in every OData action below.
            options.Context.DefaultQuerySettings.EnableCount = true;
            options.Context.DefaultQuerySettings.EnableOrderBy = true;
            options.Context.DefaultQuerySettings.EnableFilter = true;

            // The query options are applied to the IQueryable from the service, so filtering and
            // ordering can be translated by that queryable's provider. The as-cast yields null if
            // the applied query no longer has ProjectListItem as its element type.
            var proj = options.ApplyTo(_projectService.GetProjects()) as IQueryable<ProjectListItem>;
            // The next-page link is built for a fixed page size of 5. The total comes from the
            // OData feature, which holds a value when $count was requested.
            return new PageResult<ProjectListItem>(proj, Request.GetNextPageLink(5), Request.ODataFeature().TotalCount);
        }

        [HttpGet("projects/list")]
        [Authorize(Roles = "Administrator")]
        public async Task<IEnumerable<ListItem>> GetProjects()
        {
            // This is the non-OData overload at projects/list. It returns the service's plain
            // ListItem list with no query options applied.
            return await _projectService.GetProjectsList();
        }

        [HttpGet("search")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<IEnumerable<ProjectListItemShort>> SearchProject(string term, int? companyId)
        {
            var userEmail = HttpContext.User.FindFirstValue("id");
            // The raw claim value is passed instead of a resolved numeric id, together with the
            // optional companyId filter.
            return await _projectService.SearchProject(term, companyId, userEmail);
        }

        [HttpGet("{id}/exists")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<bool> ExistsProject(int id, int? companyId, string projectName)
        {
            var userEmail = HttpContext.User.FindFirstValue("id");
            // As in SearchProject, the service receives the claim value, so it can relate the
            // existence check to the caller.
            return await _projectService.IsExistsProject(id, companyId, userEmail, projectName);
        }

        [HttpGet("find")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<ListItem> FindProject(string name, string shortName)
        {
            return await _projectService.FindProjectAsync(name, shortName);
        }

        [HttpGet("findpackageprefix")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<ListItem> FindProjectByPackagePrefix(string packagePrefix)
        {
            return await _projectService.FindProjectByPackagePrefixAsync(packagePrefix);
        }

        [HttpGet("{id}/users")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public PageResult<UserListItem> GetProjectUsers(int id, ODataQueryOptions<UserListItem> options)
        {
            options.Context.DefaultQuerySettings.EnableCount = true;
            options.Context.DefaultQuerySettings.EnableOrderBy = true;
            options.Context.DefaultQuerySettings.EnableFilter = true;

            // The OData options are applied to the project's user query from the service, and the
            // result is paged like GetProjects with a page-size hint of 5.
            var users = options.ApplyTo(_projectService.GetProjectUsers(id)) as IQueryable<UserListItem>;
            return new PageResult<UserListItem>(users, Request.GetNextPageLink(5), Request.ODataFeature().TotalCount);
        }
        #endregion

        #region Project Repository

        [HttpPost("{id}/repository/{type}/{store}")]
        [Authorize(Roles = "Administrator")]
        public async Task<ProjectRepository> AddRepository(int id, string type, string store)
        {
            // The store segment picks which concrete repository DTO the raw request body is read
            // as. The cast on the first arm gives the switch expression its ProjectRepository
            // type, because the three DTO types have no best common type among themselves. Any
            // other store value throws BusinesException before anything is read.
            var rep = store switch
            {
                "ftp" => (ProjectRepository)Request.Body.GetDto<ProjectFtpRepository>(),
                "share" => Request.Body.GetDto<NetworkShareRepository>(),
                "sftp" => (ProjectRepository)Request.Body.GetDto<ProjectSftpRepository>(),
                _ => throw new BusinesException("Unknown storage type")
            };

            // The type segment is mapped only after the body is parsed, so a bad store is reported
            // even when type is also bad. For example, POST api/Project/7/repository/delivery/sftp
            // yields a ProjectSftpRepository with Type Delivery for project 7.
            rep.Type = type switch
            {
                "operational" => Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.RepositoryType.Operational,
                "delivery" => Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.RepositoryType.Delivery,
                "artifacts" => Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.RepositoryType.Artifacts,
                _ => throw new BusinesException("Unknown repositoty type"),
            };

            return await _projectService.AddRepository(id, rep);
        }

        [HttpPut("repository/order")]
        [Authorize(Roles = "Administrator")]
        public async Task ChangeRepositoryDisplayOrder(DisplayOrderItem[] orders)
        {
            // The display order of several repositories is changed in one call, and the whole
            // array goes to the service.
            await _projectService.ChangeDisplayOrder(orders);
        }

        [HttpPut("repository/{type}/{store}/{id:int}")]
        [Authorize(Roles = "Administrator")]
        public async Task<ProjectRepository> UpdateRepository(int id, string type, string store)
        {
            // This is the same store dispatch as AddRepository, but GetDto is called with
            // excludePassword: true.
            var rep = store switch
            {
                "ftp" => (ProjectRepository)Request.Body.GetDto<ProjectFtpRepository>(excludePassword: true),
                "share" => Request.Body.GetDto<NetworkShareRepository>(excludePassword: true),
                "sftp" => (ProjectRepository)Request.Body.GetDto<ProjectSftpRepository>(excludePassword: true),
                _ => throw new BusinesException("Unknown storage type"),
            };

            // The type mapping repeats AddRepository's. The id route segment carries an int
            // constraint, so a non-numeric id does not match this route.
            rep.Type = type switch
            {
                "operational" => Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.RepositoryType.Operational,
                "delivery" => Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.RepositoryType.Delivery,
                "artifacts" => Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.RepositoryType.Artifacts,
                _ => throw new BusinesException("Unknown repository type"),
            };

            return await _projectService.UpdateRepository(id, rep);
        }

        [HttpPut("repository/{id}/test/{store}")]
        [Authorize(Roles = "Administrator")]
        public async Task<string> TestConnectionToRepository(int id, string store)
        {
            // Only the store is mapped here. No type segment exists, so rep.Type is left as the
            // DTO parsing produced it before the service tests the connection for repository id.
            var rep = store switch
            {
                "ftp" => (ProjectRepository)Request.Body.GetDto<ProjectFtpRepository>(excludePassword: true),
                "share" => Request.Body.GetDto<NetworkShareRepository>(excludePassword: true),
                "sftp" => (ProjectRepository)Request.Body.GetDto<ProjectSftpRepository>(excludePassword: true),
                _ => throw new BusinesException("Unknown storage type"),
            };

            return await _projectService.TestConnectionToRepository(id, rep);
        }

        [HttpGet("{id}/repository/{type}")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<IEnumerable<RepositoryListItem>> GetRepositories(int id, string type)
        {
            // The same three strings map to RepositoryType for reading. An unknown value throws
            // instead of returning an empty list.
            var repType = type switch
            {
                "operational" => Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.RepositoryType.Operational,
                "delivery" => Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.RepositoryType.Delivery,
                "artifacts" => Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.RepositoryType.Artifacts,
                _ => throw new BusinesException("Unknown repositoty type"),
            };

            return await _projectService.GetRepositories(id, repType);
        }

        [HttpDelete("repository/{id}")]
        [Authorize(Roles = "Administrator")]
        public async Task DeleteRepository(int id)
        {
            await _projectService.DeleteRepository(id);
        }

        #endregion

        #region Packages
        [HttpGet("{id}/packages")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<PageResult<PackageShortData>> GetPackages(int id, ODataQueryOptions<PackageShortData> options)
        {
            options.Context.DefaultQuerySettings.EnableCount = true;
            options.Context.DefaultQuerySettings.EnableOrderBy = true;
            options.Context.DefaultQuerySettings.EnableFilter = true;

            // The raw "id" claim value is passed to the service here, not a resolved numeric id.
            // The service also receives the OData options, so it does the filtering and paging.
            var userId = HttpContext.User.FindFirstValue("id");
            var data = await _packageService.GetAll(options, userId, projectId: id);

            // The page size for the next link is the client's $top, or 0 when $top is absent. The
            // total comes from the service result rather than the OData feature, because the query
            // options were not applied here.
            return new PageResult<PackageShortData>(data.Packages, Request.GetNextPageLink(options?.Top?.Value ?? 0), data.TotalCount);
        }

        #endregion

        #region Project User

        [HttpPost("{id}/user")]
        [Authorize(Roles = "Administrator")]
        public async Task AddUser(int id)
        {
            // The user is read from the raw body, and GetDto is given the excluded property path
            // "user.user". The acting administrator is resolved separately so the service receives
            // both the member being added and who added them.
            var user = Request.Body.GetDto<UserData>(excludeProperty: "user.user");
            var email = HttpContext.User.FindFirstValue("id");
            var userId = await _userService.GetUserIdAsync(email);

            await _projectService.AddUserAsync(id, user, userId);
        }

        [HttpDelete("{projectId}/user/{userIdToRemove}")]
        [Authorize(Roles = "Administrator")]
        public async Task RemoveUser(int projectId, int userIdToRemove)
        {
            var email = HttpContext.User.FindFirstValue("id");
            var userId = await _userService.GetUserIdAsync(email);

            // The service receives three ids: the project, the member to remove and the acting
            // user.
            await _projectService.RemoveUserAsync(projectId, userIdToRemove, userId);
        }

        [HttpGet("{id}/user/{userId}")]
        [Authorize(Roles = "Administrator")]
        public async Task<ListItem> FindUser(int id, int userId)
        {
            // The service looks up the given user within project id.
            return await _projectService.FindUser(id, userId);
        }

        /// <summary>
        /// This overload is separate from FindUser(int, int) because of its route and its string
        /// term, and it calls FindAutomation.
        /// </summary>
        [HttpGet("{id}/automation")]
        [Authorize(Roles = "Administrator")]
        public async Task<ListItem> FindUser(int id, string term)
        {
            return await _projectService.FindAutomation(id, term);
        }

        /// <summary>
        /// When includeSystemUsers is false, which is the default, the flag is passed to the
        /// service as false along with the search term.
        /// </summary>
        [HttpGet("{id}/users/short")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<IEnumerable<Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.User.UserShortItemWithSystem>> GetProjectUsersShort(int id, string term, bool includeSystemUsers = false)
        {
            return await _projectService.GetProjectUsersShort(id, term, includeSystemUsers);
        }

        [HttpGet("{id}/users/detailed")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<IEnumerable<UserShortListItemDto>> GetProjectUsersDetailed(int id, string term, bool includeSystemUsers = false)
        {
            // This matches GetProjectUsersShort in its inputs but returns the detailed DTO through
            // the async service method.
            return await _projectService.GetProjectUsersDetailedAsync(id, term, includeSystemUsers);
        }
        #endregion

        #region Folders

        [HttpPost("{id}/folders")]
        [Authorize(Roles = "Administrator")]
        public async Task<IEnumerable<PackageFolder>> AddFolderTemplate(int id)
        {
            // The body is read as a JSON object, and only its foldersTemplate property is used.
            // When that property is missing, SelectToken returns null, and null is what
            // SaveFolders receives.
            var body = Request.Body.GetObject();
            var folders = body.SelectToken("$.foldersTemplate")?.ToObject<IEnumerable<PackageFolder>>();

            return await _projectService.SaveFolders(id, folders);
        }

        [HttpGet("{id}/folders")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<IEnumerable<PackageFolder>> GetFolderTemplate(int id)
        {
            // The service returns the folder template stored for project id.
            return await _projectService.GetFolders(id);
        }

        #endregion

        #region Order types

        [HttpGet("{id}/types")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<IEnumerable<OrderTypeDto>> GetOrderTypes(int id, [FromQuery] bool root = false, [FromQuery] bool edit = false)
        {
            // The root and edit flags come from the query string, both default to false, and are
            // passed through unchanged.
            return await _workflowService.GetOrderTypes(id, root, edit);
        }

        [HttpGet("{id}/types/find")]
        [Authorize(Roles = "Administrator")]
        public async Task<ListItem> FindOrderTypes(int id, string name)
        {
            // The name lookup is scoped to project id, and the result is a single ListItem.
            return await _workflowService.FindOrderType(id, name);
        }

        [HttpPost("{id}/type")]
        [Authorize(Roles = "Administrator")]
        public async Task<OrderTypeDto> AddOrderType(int id, OrderTypeDto orderType)
        {
            // The new order type is attached to project id.
            return await _workflowService.AddOrderType(id, orderType);
        }

        [HttpPut("type/{id}")]
        [Authorize(Roles = "Administrator")]
        public async Task<OrderTypeDto> UpdateOrderType(int id, OrderTypeDto orderType)
        {
            // The id in the route overrides any id in the body. This URL has no project segment
            // because the order type is addressed directly.
            orderType.Id = id;
            return await _workflowService.UpdateOrderType(orderType);
        }

        [HttpDelete("type/{id}")]
        [Authorize(Roles = "Administrator")]
        public async Task RemoveOrderType(int id)
        {
            // The order type is removed by its own id.
            await _workflowService.RemoveOrderType(id);
        }
        #endregion

        #region Order Templates
        [HttpGet("{projectId}/templates")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<IEnumerable<OrderTemplateDto>> GetOrderTemplates(int projectId)
        {
            // The service returns the order templates of the given project.
            return await _workflowService.GetOrderTemplates(projectId);
        }
        #endregion

        #region Order Workflow

        [HttpPost("type/{orderTypeId}/template")]
        [Authorize(Roles = "Administrator")]
        public async Task SaveWorkflowTemplate(int orderTypeId, OrderTemplateDto orderTemplate)
        {
            // The workflow of the order type is saved as the given template.
            await _workflowService.SaveWorkflowTemplate(orderTypeId, orderTemplate);
        }

        [HttpGet("type/{orderTypeId}/workflow")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<IEnumerable<OrderStatusDto>> GetWorkflowByOrderId(int orderTypeId, bool active = false)
        {
            // The flag is inverted on the way to the service. With the default active=false the
            // service gets true, and with active=true it gets false.
            return await _workflowService.GetWorkflowByOrderTypeId(orderTypeId, !active);
        }

        [HttpGet("type/{orderTypeId}/workflow/removed")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<IEnumerable<RemovedStatusItem>> GetRemovedStatuses(int orderTypeId)
        {
            // The service lists the statuses that were removed from the order type's workflow.
            return await _workflowService.GetRemovedStatuses(orderTypeId);
        }

        [HttpDelete("type/{orderTypeId}/workflow/draft")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task ClearDraft(int orderTypeId)
        {
            // The pending draft of the order type's workflow is discarded.
            await _workflowService.ClearDraft(orderTypeId);
        }

        [HttpPut("type/{orderTypeId}/workflow/apply")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task ApplyDraft(int orderTypeId, StatusMappingItem[] statusMapping)
        {
            // The draft is applied with statusMapping, and doCheckHasOrders is always true from
            // this endpoint.
            await _workflowService.ApplyDraft(orderTypeId, statusMapping, doCheckHasOrders: true);
        }

        [HttpGet("template/{templateId}")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<IEnumerable<OrderStatusDto>> GetWorkflowByTemplateId(int templateId)
        {
            // The workflow is read from a template rather than from an order type.
            return await _workflowService.GetWorkflowByTemplateId(templateId);
        }

        [HttpPost("type/{orderTypeId}/template/{templateId}")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task CopyWorkflowFromTemplate(int orderTypeId, int templateId)
        {
            // The template's workflow is copied onto the order type.
            await _workflowService.CopyWorkflowFromTemplate(orderTypeId, templateId);
        }

        [HttpDelete("template/{templateId}")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task RemoveOrderTemplate(int templateId)
        {
            // The template is removed by its id.
            await _workflowService.RemoveOrderTemplate(templateId);
        }

        [HttpPost("type/{orderTypeId}/status")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<OrderStatusDto> AddOrderStatus(int orderTypeId, OrderStatusDto orderStatus)
        {
            // The new status is added to the given order type.
            return await _workflowService.AddOrderStatus(orderTypeId, orderStatus);
        }

        [HttpPut("status/{orderStatusId}")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<OrderStatusDto> UpdateOrderStatus(int orderStatusId, OrderStatusDto orderStatus)
        {
            // The status id from the route and the body DTO are passed separately, so the service
            // decides which one is authoritative.
            return await _workflowService.UpdateOrderStatus(orderStatusId, orderStatus);
        }

        [HttpDelete("status/{orderStatusId}")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task RemoveOrderStatus(int orderStatusId)
        {
            // The status is removed by its id.
            await _workflowService.RemoveOrderStatus(orderStatusId);
        }

        [HttpGet("transition/{transitionId}")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<OrderTransitionDto> GetOrderTransition(int transitionId)
        {
            // The service returns one transition by its id.
            return await _workflowService.GetOrderTransition(transitionId);
        }

        [HttpPost("status/{orderStatusId}/transition")]
        [Authorize(Roles = "Administrator")]
        public async Task<OrderTransitionDto> AddOrderTransition(int orderStatusId, OrderTransitionDto orderTransition)
        {
            // The new transition starts from the given status. Unlike status edits, transition
            // writes require the Administrator role.
            return await _workflowService.AddOrderTransition(orderStatusId, orderTransition);
        }

        [HttpPut("transition/{transitionId}")]
        [Authorize(Roles = "Administrator")]
        public async Task<OrderTransitionDto> UpdateOrderTransition(int transitionId, OrderTransitionDto orderTransition)
        {
            // The route id and the body DTO are passed separately, as in UpdateOrderStatus.
            return await _workflowService.UpdateOrderTransition(transitionId, orderTransition);
        }

        [HttpDelete("transition/{transitionId}")]
        [Authorize(Roles = "Administrator")]
        public async Task RemoveOrderTransition(int transitionId)
        {
            // The transition is removed by its id.
            await _workflowService.RemoveOrderTransition(transitionId);
        }
        #endregion

        #region Project Automation

        [HttpPost("{id}/automation/script")]
        [Authorize(Roles = "Administrator")]
        public async Task<ProjectAutomation> AddAutomationScript(int id, [FromForm] string actionData, [FromForm] IFormFile file)
        {
            // This action takes multipart form data with actionData as a JSON string and file as
            // the script. JToken.Parse throws on malformed JSON, and GetDto skips the script
            // property.
            var dto = JToken.Parse(actionData);
            var automation = dto.GetDto<ProjectScriptAutomation>(excludeProperty: "script");
            // Type is forced to PsScript whatever the JSON said, so the stored automation always
            // matches this endpoint.
            automation.Type = AutomationType.PsScript;
            return await _projectService.AddAutomation(id, automation, file);
        }

        [HttpPost("{id}/automation/cmd")]
        [Authorize(Roles = "Administrator")]
        public async Task<ProjectAutomation> AddAutomationCmd(int id)
        {
            // A command-line automation has no file, so the whole JSON body is the DTO, and its
            // Type is forced to CommandLineExecutable.
            var automation = Request.Body.GetDto<ProjectCommandLineAutomation>();
            automation.Type = AutomationType.CommandLineExecutable;
            return await _projectService.AddAutomation(id, automation);
        }

        [HttpGet("{id}/automations")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<PageResult<AutomationListItem>> GetAutomations(ODataQueryOptions<AutomationListItem> options, int id)
        {
            options.Context.DefaultQuerySettings.EnableCount = true;
            options.Context.DefaultQuerySettings.EnableOrderBy = true;
            options.Context.DefaultQuerySettings.EnableFilter = true;
            // The automations are fully loaded from the service and turned into an in-memory
            // queryable, so $filter, $orderby and $count run in process over the whole list.
            var automations = await _projectService.GetAutomations(id);
            var automationList = automations.AsQueryable();
            var result = options.ApplyTo(automationList) as IQueryable<AutomationListItem>;

            // The page size for the next link is the client's $top, or 0 when absent. The total
            // comes from the OData feature that ApplyTo filled.
            return new PageResult<AutomationListItem>(result, Request.GetNextPageLink(options?.Top?.Value ?? 0), Request.ODataFeature().TotalCount);
        }

        [HttpPut("automation/script/{id:int}")]
        [Authorize(Roles = "Administrator")]
        public async Task<ProjectAutomation> UpdateAutomationScript(int id, [FromForm] string actionData, [FromForm] IFormFile file)
        {
            // This mirrors AddAutomationScript but addresses an existing automation by id, which
            // must be an int.
            var dto = JToken.Parse(actionData);
            var automation = dto.GetDto<ProjectScriptAutomation>(excludeProperty: "script");
            automation.Type = AutomationType.PsScript;
            return await _projectService.UpdateAutomation(id, automation, file);
        }

        [HttpPut("automation/cmd/{id:int}")]
        [Authorize(Roles = "Administrator")]
        public async Task<ProjectAutomation> UpdateAutomation(int id)
        {
            // This mirrors AddAutomationCmd for an existing automation. The whole body is parsed,
            // and the type is forced before the update.
            var automation = Request.Body.GetDto<ProjectCommandLineAutomation>();
            automation.Type = AutomationType.CommandLineExecutable;
            return await _projectService.UpdateAutomation(id, automation);
        }

        [HttpDelete("automation/{id}")]
        [Authorize(Roles = "Administrator")]
        public async Task DeleteAutomation(int id)
        {
            // The automation is deleted by its id.
            await _projectService.DeleteAutomation(id);
        }

        [HttpPut("automation/status/{id}")]
        [Authorize(Roles = "Administrator")]
        public async Task ChangeAutomationStatus(int id)
        {
            // The action takes no body. The service decides the new status from the automation's
            // current one.
            await _projectService.ChangeAutomationStatus(id);
        }

        #endregion
        #region Order Attributes
        [HttpGet("type/{id}/attributes")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<IEnumerable<AttTemplateDto>> GetTypeAttributes(int id)
        {
            // Order attributes live in the template that the order type's ObjTemplateId points to.
            // A missing order type throws NotFoundEntityException.
            var type = await _workflowService.GetOrderType(id);
            if (type == null)
            {
                throw new NotFoundEntityException("Order type not found");
            }
            // An order type without a template is treated as having no attributes, and an empty
            // list is returned. AddOrderAttribute throws in the same case instead.
            if (type.ObjTemplateId == null)
            {
                return new List<AttTemplateDto>();
            }

            return await _storageService.GetAttributesAsync(type.ObjTemplateId.Value);
        }

        [HttpPost("type/{orderTypeId}/usertemplateattributes")]
        [Authorize(Roles = "Administrator")]
        public async Task<ApplyAttributesTemplateResult> AddPackageAttributeFromUserTemplateToOrderType(int orderTypeId, int[] attributeTemplateIds)
        {
            // The checks run in this order: order type exists, ids are present, template is set.
            // Each failure throws before the storage service is reached.
            var type = await _workflowService.GetOrderType(orderTypeId);
            if (type == null)
            {
                throw new NotFoundEntityException("Order type not found");
            }
            // Both a null array and an empty array are rejected with BusinesException.
            if (attributeTemplateIds == null || !attributeTemplateIds.Any())
            {
                throw new BusinesException("No attributes to add");
            }
            if (type.ObjTemplateId == null)
            {
                throw new NotFoundEntityException("Template is not set");
            }

            // The attribute templates are copied into the order type's object template, and the
            // service's result is returned as given.
            return await _storageService.AddAttributesFromUserTemplateAsync(type.ObjTemplateId.Value, attributeTemplateIds);
        }

        [HttpPost("type/{id}/attribute")]
        [Authorize(Roles = "Administrator")]
        public async Task<AttTemplateDto> AddOrderAttribute(int id, AttTemplateDto template)
        {
            // The new attribute is added to the order type's template. Both a missing type and a
            // missing template throw NotFoundEntityException.
            var type = await _workflowService.GetOrderType(id);
            if (type == null)
            {
                throw new NotFoundEntityException("Order type not found");
            }
            if (type.ObjTemplateId == null)
            {
                throw new NotFoundEntityException("Template is not set");
            }

            return await _storageService.AddAttributeTemplate(type.ObjTemplateId.Value, template);
        }

        [HttpPut("type/attribute/{id}")]
        [Authorize(Roles = "Administrator")]
        public async Task<AttTemplateDto> UpdateOrderAttribute(int id, AttTemplateDto template)
        {
            // The storage service is given a callback that receives attTemplate. Throwing
            // BusinesException from it rejects the change. Each guard is picked by
            // attTemplate.Name and tested through template.IsChanged, and attributes with other
            // names pass through unchecked.
            return await _storageService.UpdateAttributeTemplate(id, template, (attTemplate) =>
            {
                // For Title, a change reported for IsRequired or IsHidden is refused. Other fields
                // of Title can still change.
                if (attTemplate.Name == "Title")
                {
                    if (template.IsChanged(t => t.IsRequired || t.IsHidden))
                    {
                        throw new BusinesException("Changing obligatoriness of Title attribute is not allowed");
                    }
                }

                // For CreateDate and CompletionDate, a change reported for DefaultValue is
                // refused.
                if (attTemplate.Name == "CreateDate"
                    || attTemplate.Name == "CompletionDate")
                {
                    if (template.IsChanged(t => t.DefaultValue))
                    {
                        throw new BusinesException("Changing CreateDate or CompletionDate attribute is not allowed");
                    }
                }

                // For Creator, a change reported for DefaultValue is refused.
                if (attTemplate.Name == "Creator")
                {
                    if (template.IsChanged(t => t.DefaultValue))
                    {
                        throw new BusinesException("Changing Creator attribute is not allowed");
                    }
                }
            });
        }

        [HttpDelete("type/attribute/{id}")]
        [Authorize(Roles = "Administrator")]
        public async Task DeleteOrderAttribute(int id)
        {
            // Attribute templates are removed by their own id, so this endpoint and
            // DeletePackageAttribute call the same service method.
            await _storageService.RemoveAttributeTemplate(id);
        }
        #endregion

        #region Search

        [HttpGet("repository/find")]
        [Authorize(Roles = "Administrator")]
        public async Task<ListItem> FindRepo(string address, string path, RepositoryStoreType type)
        {
            // This overload searches by address and path and passes null for project and name.
            return await _projectService.FindRepo(null, null, address, path, type);
        }

        [HttpGet("{projectId}/repository/find")]
        [Authorize(Roles = "Administrator")]
        public async Task<ListItem> FindRepo(int projectId, string name, RepositoryStoreType type)
        {
            // This overload searches by project and name and passes null for address and path. The
            // two routes differ by the projectId segment.
            return await _projectService.FindRepo(projectId, name, null, null, type);
        }

        #endregion

        #region Orders

        [HttpGet("{id}/orders")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<PageResult<OrderListItem>> GetOrders(int id, ODataQueryOptions<OrderListItem> options)
        {
            options.Context.DefaultQuerySettings.EnableCount = true;
            options.Context.DefaultQuerySettings.EnableOrderBy = true;
            options.Context.DefaultQuerySettings.EnableFilter = true;
            // The service receives the options and the project id, and it does the filtering and
            // paging.
            var data = await _orderService.GetOrders(options, projectId: id);
            var orders = data.Orders;

            // The next link uses $top, or 0 when absent, and the total comes from the service
            // result.
            return new PageResult<OrderListItem>(orders, Request.GetNextPageLink(options?.Top?.Value ?? 0), data.TotalCount);
        }

        #endregion

        #region Package Attributes

        [HttpGet("{id}/package/attributes")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<IEnumerable<AttTemplateDto>> GetPackageAttributes(int id)
        {
            // Package attributes live in the template that the project's PackageTemplateId points
            // to. The single-argument GetProject overload is used here, without a caller access
            // check.
            var prj = await _projectService.GetProject(id);
            // A project without a package template has no attributes, so an empty list is returned
            // instead of an error.
            if (prj.PackageTemplateId == null)
            {
                return new List<AttTemplateDto>();
            }

            return await _storageService.GetAttributesAsync(prj.PackageTemplateId.Value);
        }

        [HttpPost("{id}/package/attribute")]
        [Authorize(Roles = "Administrator")]
        public async Task<AttTemplateDto> AddPackageAttribute(int id, AttTemplateDto template)
        {
            // Adding requires the package template, so a project without one throws
            // NotFoundEntityException.
            var prj = await _projectService.GetProject(id);
            if (prj.PackageTemplateId == null)
            {
                throw new NotFoundEntityException("Template is not set");
            }

            return await _storageService.AddAttributeTemplate(prj.PackageTemplateId.Value, template);
        }
        #endregion

        #region Package attributes in user templates
        [HttpPost("{id}/package/usertemplateattributes")]
        [Authorize(Roles = "Administrator")]
        public async Task<ApplyAttributesTemplateResult> AddPackageAttributeFromUserTemplate(int id, int[] attributeTemplateIds)
        {
            // The package template is checked before the ids, which is the reverse of the
            // order-type variant. An empty request on a project without a template therefore
            // reports the missing template.
            var prj = await _projectService.GetProject(id);
            if (prj.PackageTemplateId == null)
            {
                throw new NotFoundEntityException("Template is not set");
            }
            if (attributeTemplateIds == null || !attributeTemplateIds.Any())
            {
                throw new BusinesException("No attributes to add");
            }

            return await _storageService.AddAttributesFromUserTemplateAsync(prj.PackageTemplateId.Value, attributeTemplateIds);
        }
        #endregion

        #region Package Attributes
        [HttpPut("package/attribute/{id}")]
        [Authorize(Roles = "Administrator")]
        public async Task<AttTemplateDto> UpdatePackageAttribute(int id, AttTemplateDto template)
        {
            // This works like UpdateOrderAttribute but with package attribute names. The callback
            // refuses the listed changes by throwing BusinesException.
            return await _storageService.UpdateAttributeTemplate(id, template, (attTemplate) =>
            {
                // For Name and Type, a change reported for IsRequired or IsHidden is refused.
                if (attTemplate.Name == "Name" || attTemplate.Name == "Type")
                {
                    if (template.IsChanged(t => t.IsRequired || t.IsHidden))
                    {
                        throw new BusinesException("Changing obligatoriness of Name and Technology attributes is not allowed");
                    }

                }

                // For CreateDate, a change reported for DefaultValue is refused.
                if (attTemplate.Name == "CreateDate")
                {
                    if (template.IsChanged(t => t.DefaultValue))
                    {
                        throw new BusinesException("Changing CreateDate attribute is not allowed");
                    }

                }
            });
        }

        [HttpDelete("package/attribute/{id}")]
        [Authorize(Roles = "Administrator")]
        public async Task DeletePackageAttribute(int id)
        {
            // The same service call as DeleteOrderAttribute, reached through the package route.
            await _storageService.RemoveAttributeTemplate(id);
        }
        #endregion

        #region AttDisplayOrder
        [HttpPut("attributes/order")]
        [Authorize(Roles = "Administrator")]
        public async Task ChangeDisplayOrder(DisplayOrderItem[] orders)
        {
            // This reorders attribute templates through the storage service. Repository ordering
            // has its own endpoint.
            await _storageService.ChangeDisplayOrder(orders);
        }
        #endregion

        #region Find Attributes
        [HttpGet("type/{id}/attributes/find")]
        [Authorize(Roles = "Administrator")]
        public async Task<ListItem> FindOrderAttribute(int id, string name, string displayName)
        {
            // Unlike the other attribute actions, the find actions return null when the order type
            // or its template is missing, instead of throwing.
            var type = await _workflowService.GetOrderType(id);
            if (type == null || type.ObjTemplateId == null)
            {
                return null;
            }

            return await _storageService.FindAttribute(type.ObjTemplateId.Value, name, displayName);
        }

        [HttpGet("{id}/package/attributes/find")]
        [Authorize(Roles = "Administrator")]
        public async Task<ListItem> FindPackageAttribute(int id, string name, string displayName)
        {
            // A missing project or a missing package template gives null rather than an exception.
            var project = await _projectService.GetProject(id);
            if (project == null || project.PackageTemplateId == null)
            {
                return null;
            }

            return await _storageService.FindAttribute(project.PackageTemplateId.Value, name, displayName);
        }
        #endregion

        #region Block/Unblock Project
        [HttpPut("block/{id}")]
        [Authorize(Roles = "Administrator")]
        public async Task BlockProject(int id)
        {
            // Block and unblock share BlockProject and differ only in the boolean. The acting user
            // is passed so the service knows who made the change.
            var userEmail = HttpContext.User.FindFirstValue("id");
            var userId = await _userService.GetUserIdAsync(userEmail);
            await _projectService.BlockProject(id, true, userId);
        }

        [HttpPut("unblock/{id}")]
        [Authorize(Roles = "Administrator")]
        public async Task UnblockProject(int id)
        {
            var userEmail = HttpContext.User.FindFirstValue("id");
            var userId = await _userService.GetUserIdAsync(userEmail);
            await _projectService.BlockProject(id, false, userId);
        }
        #endregion

        #region Project Documents

        [HttpPost("{projectId}/document/link")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<ProjectDocumentDto> CreateLinkDocument(int projectId, ProjectDocumentDto document)
        {
            // The caller's numeric id goes to the service together with the link document for the
            // project.
            var email = HttpContext.User.FindFirstValue("id");
            var userId = await _userService.GetUserIdAsync(email);
            return await _projectDocumentService.CreateLinkDocumentAsync(projectId, document, userId);
        }

        [HttpPost("{projectId}/document/uploaded")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        [RequestSizeLimit(UploadedDocumentSizeLimitBytes)]
        [DisableFormValueModelBinding]
        public async Task<ProjectDocumentDto> CreateUploadedDocument(int projectId, CancellationToken cancellationToken)
        {
            // Form-value model binding is turned off for this action, and the multipart body is
            // read directly by MultipartRequestHelper with actionData as the JSON field name. The
            // request size is capped by UploadedDocumentSizeLimitBytes.
            var fileData = await MultipartRequestHelper.GetFileStreamData(Request, "actionData", cancellationToken);

            // A request without the actionData JSON part is rejected with InvalidDataException
            // before any user lookup.
            if (fileData.JsonContent == null)
            {
               throw new InvalidDataException("No actionData");
            }

            // The document DTO is taken from the actionData JSON using the "document" argument to
            // GetDto.
            var dto = fileData.JsonContent.GetDto<ProjectDocumentDto>("document");
            var email = HttpContext.User.FindFirstValue("id");
            var userId = await _userService.GetUserIdAsync(email);

            // The parsed file data and the cancellation token go to the service, so an aborted
            // request can stop the upload work.
            return await _projectDocumentService.CreateUploadedDocumentAsync(
                projectId,
                dto,
                userId,
                fileData,
                cancellationToken);
        }

        [HttpGet("document")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<PageResult<ProjectDocumentListItem>> GetDocuments(
            ODataQueryOptions<ProjectDocumentListItem> options)
        {
            options.Context.DefaultQuerySettings.EnableCount = true;
            options.Context.DefaultQuerySettings.EnableOrderBy = true;
            options.Context.DefaultQuerySettings.EnableFilter = true;

            var userEmail = HttpContext.User.FindFirstValue("id");

            // Documents are fetched for the caller's claim value, and the OData options are
            // applied to what the service returns.
            var items = await _projectDocumentService.GetDocumentsAsync(userEmail);

            var result = options.ApplyTo(items) as IQueryable<ProjectDocumentListItem>;

            // The page link uses a fixed size of 5, as GetProjects does.
            return new PageResult<ProjectDocumentListItem>(result, Request.GetNextPageLink(5), Request.ODataFeature().TotalCount);
        }

        [HttpPut("document/{documentId}")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<ProjectDocumentDto> UpdateDocument(int documentId, ProjectDocumentDto dto)
        {
            var email = HttpContext.User.FindFirstValue("id");
            var userId = await _userService.GetUserIdAsync(email);

            // The route id selects the document, and the caller's numeric id is passed to the
            // service.
            return await _projectDocumentService.UpdateDocumentAsync(documentId, dto, userId);
        }

        [HttpGet("{projectId}/document/find")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<ListItem> FindDocument(int projectId, string name, bool isInternal)
        {
            var userEmail = HttpContext.User.FindFirstValue("id");
            // The name lookup is scoped to the project and the caller and is narrowed by
            // isInternal.
            return await _projectDocumentService.FindDocumentByNameAsync(projectId, name, userEmail, isInternal);
        }

        [HttpDelete("document/{documentId}")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task DeleteDocument(int documentId)
        {
            var userEmail = HttpContext.User.FindFirstValue("id");
            var userId = await _userService.GetUserIdAsync(userEmail);
            // The caller's numeric id is passed with the document id for the service to act on.
            await _projectDocumentService.DeleteDocument(documentId, userId);
        }

        [HttpGet("document/{documentId}/file")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<IActionResult> DownloadDocumentUploadedFile(int documentId)
        {
            var userEmail = HttpContext.User.FindFirstValue("id");
            var userId = await _userService.GetUserIdAsync(userEmail);
            // The document is fetched with the caller's numeric id, and its stored content,
            // content type and file name are read from it.
            var doc = await _projectDocumentService.GetDocumentAsync(documentId, userId);

            // File with a download name sends the content with a Content-Disposition that names
            // doc.FileName.
            return File(doc.UploadedContent, doc.ContentType, doc.FileName);
        }

        #endregion

        #region Order Email Settings
        [HttpGet("{projectId}/orderemailtemplate")]
        [Authorize(Roles = "Administrator")]
        public async Task<EmailTemplate> GetOrderEmailTemplate(int projectId)
        {
            // The service returns the order email template of the given project.
            return  await _projectService.GetOrderTemplateAsync(projectId);
        }

        [HttpPut("{projectId}/orderemailtemplate")]
        [Authorize(Roles = "Administrator")]
        public async Task SaveOrderEmailTemplate(int projectId, EmailTemplate emailTemplate)
        {
            // The body replaces the project's order email template.
            await _projectService.SaveOrderTemplateAsync(projectId, emailTemplate);
        }

        [HttpDelete("{projectId}/orderemailtemplate")]
        [Authorize(Roles = "Administrator")]
        public async Task<EmailTemplate> ResetOrderEmailTemplate(int projectId)
        {
            // DELETE resets the template and returns the template the project now has.
            return await _projectService.ResetOrderTemplateAsync(projectId);
        }
        #endregion
        #region Business rules

        [HttpGet("{projectId}/businessrules")]
        [Authorize(Roles = "Administrator")]
        public async Task<PageResult<BusinessRuleListItemDto>> GetBusinessRules(ODataQueryOptions<BusinessRuleListItemDto> options, int projectId)
        {
            options.Context.DefaultQuerySettings.EnableCount = true;
            options.Context.DefaultQuerySettings.EnableOrderBy = true;
            options.Context.DefaultQuerySettings.EnableFilter = true;
            var userEmail = HttpContext.User.FindFirstValue("id");
            // The business rules are fully loaded for the project and caller, and the OData query
            // then runs in memory.
            var data = await _businessRuleService.GetProjectBusinessRulesAsync(projectId, userEmail);
            var list = data.AsQueryable();
            var result = options.ApplyTo(list) as IQueryable<BusinessRuleListItemDto>;

            // The next link uses $top, or 0 when absent, and the total comes from the OData
            // feature.
            return new PageResult<BusinessRuleListItemDto>(result, Request.GetNextPageLink(options?.Top?.Value ?? 0), Request.ODataFeature().TotalCount);
        }

        [HttpPost("{projectId}/businessrules")]
        [Authorize(Roles = "Administrator")]
        public async Task<BusinessRuleDetailedDto> CreateBusinessRule(int projectId, BusinessRuleDetailedDto rule, CancellationToken cancellationToken)
        {
            var userEmail = HttpContext.User.FindFirstValue("id");
            // The caller's claim value and the request's cancellation token are passed through
            // with the new rule.
            return await _businessRuleService.CreateBusinessRuleAsync(projectId, rule, userEmail, cancellationToken);
        }

        #endregion

        private static readonly FormOptions _defaultFormOptions = new FormOptions();
    }
}
