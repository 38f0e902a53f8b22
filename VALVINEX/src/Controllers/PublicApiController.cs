/*
 * Serves a read and write HTTP API for integrations under both api/v1 and api/latest, and only
 * callers in the Integration role can use it. Every action reads the request's access token and
 * awaits PublicApiService.CheckApiIsEnabledAndTokenExists with it. Only after that check does it
 * ask the same service for data or changes. The controller holds no state beyond its injected
 * services: write actions also pass the token to the service, and order creation resolves the
 * caller's user through IUserService. The OData action wraps a query from the service in a page
 * with a total count and an optional next link.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Mime;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.PublicApi;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Services.Services;
using Microsoft.AspNet.OData;
using Microsoft.AspNet.OData.Query;
using Microsoft.AspNet.OData.Extensions;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using VALVINEX.Utils;

namespace VALVINEX.Controllers
{
    /// <summary>
    /// Both Route attributes map the same actions, so api/v1/projects and api/latest/projects reach
    /// GetProjects alike. The class-level Integration role already covers every action, so the
    /// per-action Authorize attributes repeat it. The header attribute sets a
    /// Content-Security-Policy of default-src 'none' on these responses.
    /// </summary>
    [ApiController]
    [Route("api/v1")]
    [Route("api/latest")]
    [VALVINEX.Utils.AddHeader("Content-Security-Policy", "default-src 'none'")]
    [Authorize(Roles = "Integration")]
    [ApiExplorerSettings(GroupName = "v1", IgnoreApi = false)]
    public class PublicApiController : ODataController
    {
        /// <summary>
        /// Holds every data operation and the enablement and token check that guards each action.
        /// </summary>
        private readonly PublicApiService _publicApiService;
        private readonly ILogger<PublicApiController> _logger;
        /// <summary>
        /// Used only by CreateOrder, to turn the caller's id claim into the actor id stored with
        /// the new order.
        /// </summary>
        private readonly IUserService _userService;

        public PublicApiController(PublicApiService publicApiService, ILogger<PublicApiController> logger, IUserService userService)
        {
            this._publicApiService = publicApiService;
            this._logger = logger;
            this._userService = userService;
        }

        [SwaggerDescription("")]
        [SwaggerSummary("Get Projects List")]
        [HttpGet("projects")]
        [Authorize(Roles = "Integration")]
        public async Task<IEnumerable<PublicApiProjectListItem>> GetProjects(CancellationToken cancellationToken)
        {
            // The token that authenticated the request is read back so the service can check it;
            // the data call below is reached only after this check completes, and new actions
            // should keep the same order.
            var apiKey = await HttpContext.GetTokenAsync("access_token");
            await _publicApiService.CheckApiIsEnabledAndTokenExists(apiKey, cancellationToken);
            return await _publicApiService.GetProjects(cancellationToken);
        }

        [SwaggerDescription("")]
        [SwaggerSummary("Get Users List")]
        [HttpGet("users")]
        [Authorize(Roles = "Integration")]
        public async Task<IEnumerable<PublicApiUserListItem>> GetUsers(CancellationToken cancellationToken)
        {
            var apiKey = await HttpContext.GetTokenAsync("access_token");
            await _publicApiService.CheckApiIsEnabledAndTokenExists(apiKey, cancellationToken);
            return await _publicApiService.GetUsers(cancellationToken);
        }

        [SwaggerDescription("")]
        [SwaggerSummary("Get Project Users List")]
        [HttpGet("project/{projectId}/users")]
        [Authorize(Roles = "Integration")]
        public async Task<IEnumerable<PublicApiUserListItem>> GetProjectUsers(int projectId, CancellationToken cancellationToken)
        {
            var apiKey = await HttpContext.GetTokenAsync("access_token");
            await _publicApiService.CheckApiIsEnabledAndTokenExists(apiKey, cancellationToken);
            // projectId is bound from the path, so GET api/v1/project/7/users passes 7. A segment
            // that is not an integer fails binding, and [ApiController] answers 400 before this
            // body runs.
            return await _publicApiService.GetProjectUsers(projectId, cancellationToken);
        }

        [SwaggerDescription("")]
        [SwaggerSummary("Get Order Types List")]
        [HttpGet("project/{projectId}/ordertypes")]
        [Authorize(Roles = "Integration")]
        public async Task<IEnumerable<PublicApiOrderTypeDto>> GetOrderTypes(int projectId, CancellationToken cancellationToken)
        {
            var apiKey = await HttpContext.GetTokenAsync("access_token");
            await _publicApiService.CheckApiIsEnabledAndTokenExists(apiKey, cancellationToken);
            return await _publicApiService.GetOrderTypes(projectId, cancellationToken);
        }

        [SwaggerDescription("")]
        [SwaggerSummary("Get Attributes List of Order Type")]
        [HttpGet("ordertype/{orderTypeId}/attributes")]
        [Authorize(Roles = "Integration")]
        public async Task<IEnumerable<PublicApiAttributeTemplateDto>> GetAttributes(int orderTypeId, CancellationToken cancellationToken)
        {
            var apiKey = await HttpContext.GetTokenAsync("access_token");
            await _publicApiService.CheckApiIsEnabledAndTokenExists(apiKey, cancellationToken);
            // orderTypeId comes from the ordertype/{orderTypeId} segment, the same way project
            // routes bind projectId.
            return await _publicApiService.GetAttributes(orderTypeId, cancellationToken);
        }

        [SwaggerDescription("")]
        [SwaggerSummary("Get Statuses List of Order Type")]
        [HttpGet("ordertype/{orderTypeId}/statuses")]
        [Authorize(Roles = "Integration")]
        public async Task<IEnumerable<PublicApiOrderStatusDto>> GetStatuses(int orderTypeId, CancellationToken cancellationToken)
        {
            var apiKey = await HttpContext.GetTokenAsync("access_token");
            await _publicApiService.CheckApiIsEnabledAndTokenExists(apiKey, cancellationToken);
            return await _publicApiService.GetStatuses(orderTypeId);
        }

        [SwaggerDescription("")]
        [SwaggerSummary("Get Orders List")]
        [HttpGet("project/{projectId}/orders")]
        [Authorize(Roles = "Integration")]
        public async Task<IEnumerable<PublicApiOrderListItem>> GetOrders(int projectId, CancellationToken cancellationToken)
        {
            var apiKey = await HttpContext.GetTokenAsync("access_token");
            await _publicApiService.CheckApiIsEnabledAndTokenExists(apiKey, cancellationToken);
            return await _publicApiService.GetOrders(projectId, cancellationToken);
        }

        [SwaggerDescription("")]
        [SwaggerSummary("Get Order Attributes")]
        [HttpGet("order/{orderIdOrRecordId}/attributes")]
        [Authorize(Roles = "Integration")]
        public async Task<PublicApiOrderDto> GetOrder(string orderIdOrRecordId, CancellationToken cancellationToken)
        {
            var apiKey = await HttpContext.GetTokenAsync("access_token");
            await _publicApiService.CheckApiIsEnabledAndTokenExists(apiKey, cancellationToken);
            // The identifier stays a string and is passed on unparsed, so the service decides
            // whether it is an order id or a record id.
            return await _publicApiService.GetOrder(orderIdOrRecordId, cancellationToken);
        }

        [SwaggerDescription("")]
        [SwaggerSummary("Set Order Attributes")]
        [HttpPut("order/{orderIdOrRecordId}/attributes")]
        [Authorize(Roles = "Integration")]
        public async Task<PublicApiOrderDto> UpdateOrder(string orderIdOrRecordId, [FromBody] dynamic data, CancellationToken cancellationToken)
        {
            var apiKey = await HttpContext.GetTokenAsync("access_token");
            await _publicApiService.CheckApiIsEnabledAndTokenExists(apiKey, cancellationToken);
            // The body is bound as dynamic with no fixed schema and is passed on as received. The
            // token goes along as well, so the service receives the key behind the change.
            return await _publicApiService.UpdateOrder(orderIdOrRecordId, data, apiKey, cancellationToken);
        }

        [SwaggerDescription("")]
        [SwaggerSummary("Create Order")]
        [HttpPost("orderType/{orderTypeId}/order")]
        [Authorize(Roles = "Integration")]
        public async Task<PublicApiOrderDto> CreateOrder(int orderTypeId, [FromBody] dynamic data, CancellationToken cancellationToken)
        {
            var apiKey = await HttpContext.GetTokenAsync("access_token");
            await _publicApiService.CheckApiIsEnabledAndTokenExists(apiKey, cancellationToken);
            // FindFirstValue returns null when the principal has no id claim, and that null is
            // what GetUserIdAsync then receives.
            var userId = HttpContext.User.FindFirstValue("id");
            var actorId = await _userService.GetUserIdAsync(userId);

            // The order is created with both the resolved actor and the API key, and the returned
            // DTO becomes the response body.
            return await _publicApiService.CreateOrder(orderTypeId, data, actorId, apiKey, cancellationToken);
        }

        [SwaggerDescription("")]
        [SwaggerSummary("Get Order SLA")]
        [HttpGet("order/{orderIdOrRecordId}/sla")]
        [Authorize(Roles = "Integration")]
        public async Task<PublicApiOrderSlaDto> GetOrderSla(string orderIdOrRecordId, CancellationToken cancellationToken)
        {
            var apiKey = await HttpContext.GetTokenAsync("access_token");
            await _publicApiService.CheckApiIsEnabledAndTokenExists(apiKey, cancellationToken);
            // Takes the same order-or-record identifier as the attribute routes and returns the
            // service's SLA view of that order.
            return await _publicApiService.GetOrderSlaAsync(orderIdOrRecordId, cancellationToken);
        }

        [SwaggerDescription("")]
        [SwaggerSummary("Get Orders with Paging, Sorting and Filtering")]
        [HttpGet("project/{projectId}/orders/odata")]
        [Authorize(Roles = "Integration")]
        public async Task<PageResult<PublicApiOrderListItem>> GetODataOrders(int projectId, ODataQueryOptions<PublicApiOrderListItem> options, CancellationToken cancellationToken)
        {
            var apiKey = await HttpContext.GetTokenAsync("access_token");
            await _publicApiService.CheckApiIsEnabledAndTokenExists(apiKey, cancellationToken);
            // These defaults apply to this request's query context and let $count, $orderby and
            // $filter through. With counting on, ApplyTo records the filtered total that
            // PageResult reports below.
            options.Context.DefaultQuerySettings.EnableCount = true;
            options.Context.DefaultQuerySettings.EnableOrderBy = true;
            options.Context.DefaultQuerySettings.EnableFilter = true;

            // The options go to the service along with projectId, so the base query is shaped
            // there before the OData options are applied to it.
            var dataQuery = _publicApiService.GetOrdersQuery(projectId, options);
            // ApplyTo runs the filter, sort and paging on the query and, because counting is on,
            // records the total count on the request. $select and $expand are not applied, so the
            // rows stay list items; without $top there is no next page.
            var result = options.ApplyTo(dataQuery, AllowedQueryOptions.Select | AllowedQueryOptions.Expand) as IQueryable<PublicApiOrderListItem>;
            // For $top=20&$skip=40, GetNextPageLink(20) builds the same URL with $skip=60. The
            // third argument is the count ApplyTo recorded, taken after filtering but before
            // paging.
            return new PageResult<PublicApiOrderListItem>(
                result,
                options?.Top == null ? null : Request.GetNextPageLink(options.Top.Value),
                Request.ODataFeature().TotalCount);
        }
    }
}
