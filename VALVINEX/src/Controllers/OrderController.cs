/*
 * Exposes the order HTTP API under api/Order. Each action reads the caller's "id" claim and hands
 * the work to the order, workflow, storage, project, user or notification service. Most actions
 * either pass the raw claim string straight through or first map it to an internal user id through
 * the user service, then return the service result unchanged. List actions build OData page
 * results whose next-page link uses $top as the page size, or 100 when $top is absent. The
 * artifact upload and download actions catch every exception themselves and turn it into an HTTP
 * result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Common;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Notification;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Order;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Storage;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Workflow;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Order;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.Services.Utils;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.Common;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.Common.Exceptions;
using Microsoft.AspNet.OData;
using Microsoft.AspNet.OData.Extensions;
using Microsoft.AspNet.OData.Query;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VALVINEX.Utils;

namespace VALVINEX.Controllers
{
    /// <summary>
    /// Every action needs one of the three roles plus the OrderModule policy. An action-level
    /// Authorize attribute adds its role list on top of these, and both must be satisfied, so such
    /// attributes can only narrow access.
    /// </summary>
    [ApiExplorerSettings(IgnoreApi = false)]
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(Roles = "Administrator,Engineer,Customer", Policy = "OrderModule")]
    [AddHeader("Content-Security-Policy", "default-src 'none'")]
    public class OrderController : ODataController
    {
        /// <summary>
        /// Injected once in the constructor and, being readonly, never reassigned; the order
        /// service carries most of the calls.
        /// </summary>
        private readonly IProjectService projectService;
        private readonly IWorkflowService workflowService;
        private readonly IStorageService storageService;
        private readonly IOrderService _orderService;
        private readonly IUserService userService;
        private readonly INotificationService _notificationService;

        /// <summary>
        /// Used only by the catch blocks of the upload and download actions to record unexpected
        /// exceptions with the request path.
        /// </summary>
        private readonly ILogger<OrderController> log;

        /// <summary>
        /// Stores each dependency exactly as given by the container, with no further setup, so
        /// every action can run independently of the others.
        /// </summary>
        public OrderController(IProjectService projectService,
                               IWorkflowService workflowService,
                               IStorageService storageService,
                               IOrderService orderService,
                               IUserService userService,
                               INotificationService notificationService,
                               ILogger<OrderController> logger)
        {
            this.projectService = projectService;
            this.workflowService = workflowService;
            this.storageService = storageService;
            _orderService = orderService;
            this.userService = userService;
            _notificationService = notificationService;
            log = logger;
        }

        [HttpGet]
        [Route("projects")]
        public async Task<IEnumerable<ListItem>> GetProjects(int? company)
        {
            // FindFirstValue yields null when the "id" claim is absent. That value, with the
            // optional company filter, goes unchanged to the project service.
            var userId = HttpContext.User.FindFirstValue("id");
            return await projectService.GetAvailableProjects(userId, company);
        }

        [HttpGet]
        [Route("project/{id}/types")]
        public async Task<IEnumerable<ListItem>> GetOrderTypes(int id)
        {
            // The route id is passed as the orderType argument. Only enabled types are requested,
            // with displayAll false, and each result is reduced to an Id and Name pair.
            var types = await workflowService.GetOrderTypes(orderType: id, onlyEnabled: true, displayAll: false);
            return types.Select(t => new ListItem { Id = t.Id, Name = t.Name });
        }

        [HttpGet]
        [Route("type/{id}/base")]
        public async Task<IEnumerable<AttTemplateDto>> GetBaseAttributes(int id)
        {
            // An unknown type id raises NotFoundEntityException. A type that exists but has no
            // ObjTemplateId yields an empty list rather than an error.
            var orderType = await workflowService.GetOrderType(id);
            if (orderType == null)
            {
                throw new NotFoundEntityException("Order type not found");
            }

            if (!orderType.ObjTemplateId.HasValue)
            {
                return new List<AttTemplateDto>();
            }

            var attributes = await storageService.GetAttributesAsync(orderType.ObjTemplateId.Value);


            // Only attributes flagged IsRequired are kept, unlike GetAttributes, which returns the
            // full template attribute list.
            return attributes.Where(a => a.IsRequired).ToList();
        }

        [HttpGet]
        [Route("{id}/attributes")]
        public async Task<IEnumerable<AttTemplateDto>> GetAttributes(int id)
        {
            // Two steps: the order's template id is resolved first, then every attribute of that
            // template is returned without filtering.
            var tmplId = await _orderService.GetOrderTemplateId(id);
            return await storageService.GetAttributesAsync(tmplId);
        }


        [HttpGet]
        [Route("{id}")]
        public async Task<OrderData> GetOrder(int id)
        {
            // The claim string is mapped to the internal user id before the lookup, because this
            // service call takes the resolved id rather than the claim.
            var uid = HttpContext.User.FindFirstValue("id");
            var userId = await userService.GetUserIdAsync(uid);

            // The false flag marks the non-removed lookup. GetRemovedOrder makes the same call
            // with true and is limited to administrators.
            return await _orderService.GetOrder(id, false, userId);
        }

        [HttpGet]
        [Route("removed/{id}")]
        [Authorize(Roles = "Administrator")]
        public async Task<OrderData> GetRemovedOrder(int id)
        {
            var uid = HttpContext.User.FindFirstValue("id");
            var userId = await userService.GetUserIdAsync(uid);

            return await _orderService.GetOrder(id, true, userId);
        }

        [HttpGet]
        [Route("{id}/item")]
        public async Task<OrderListItem> GetOrderItem(int id)
        {
            // Unlike GetOrder, this passes the raw claim string, so the service receives the
            // external id here.
            var uid = HttpContext.User.FindFirstValue("id");

            return await _orderService.GetOrderItem(id, uid);
        }

        [HttpDelete]
        [Route("{id}")]
        public async Task<bool> RemoveOrder(int id, bool files)
        {
            var uid = HttpContext.User.FindFirstValue("id");
            var userId = await userService.GetUserIdAsync(uid);

            // The files query flag is forwarded as is; when it is omitted, model binding leaves it
            // false.
            return await _orderService.RemoveOrder(id, userId, files);
        }

        [HttpGet]
        [Route("{id}/rstatus")]
        public async Task<OrderJobStatus> RemovingOrderStatus(int id)
        {
            // Reports progress of a removal started through RemoveOrder; no caller identity is
            // passed for this query.
            return await _orderService.GetRemovingStatus(id);
        }

        [HttpGet]
        [Route("{id}/info")]
        public async Task<OrderInfo> GetOrderInfo(int id)
        {
            var uid = HttpContext.User.FindFirstValue("id");

            return await _orderService.GetOrderInfo(id, uid);
        }

        /// <summary>
        /// Customers and administrators only; engineers pass the class-level check but not this
        /// one.
        /// </summary>
        [HttpPost]
        [Authorize(Roles = "Administrator,Customer")]
        public async Task<OrderData> CreateOrder([FromQuery] int type, [FromQuery] int? parent)
        {
            var uid = HttpContext.User.FindFirstValue("id");

            // The body is read directly rather than model-bound, and only its "order" property is
            // used. If that property is missing or is not a JSON object, the as-cast yields null,
            // and that null is handed to ObjectData.FromJson as is.
            var orderData = ObjectData.FromJson(Request.Body.GetObject().SelectToken("order") as JObject);

            // The type comes from the query string, and parent is optional; both are forwarded
            // with the raw claim string.
            var order = await _orderService.CreateOrder(type, uid, orderData, parent);
            return new OrderData(order);
        }

        [HttpPut]
        [Route("{id}")]
        public async Task<ObjectData> UpdateOrder(int id, [FromBody] OrderObject order)
        {
            var uid = HttpContext.User.FindFirstValue("id");
            var userId = await userService.GetUserIdAsync(uid);

            return await _orderService.UpdateOrder(id, order, userId);
        }

        [HttpGet]
        public async Task<PageResult<OrderListItem>> GetOrders(ODataQueryOptions<OrderListItem> options, bool? removed)
        {
            // These defaults are switched on before the options reach the service, so $count,
            // $orderby and $filter in the request are honoured there.
            options.Context.DefaultQuerySettings.EnableCount = true;
            options.Context.DefaultQuerySettings.EnableOrderBy = true;
            options.Context.DefaultQuerySettings.EnableFilter = true;
            var uid = HttpContext.User.FindFirstValue("id");

            var data = await _orderService.GetOrders(options, uid, removed);

            // Example: with $top=25 the next-page link is built for pages of 25, and with no $top
            // for pages of 100. The total count comes from the service, not from the page.
            return new PageResult<OrderListItem>(data.Orders, Request.GetNextPageLink(options?.Top?.Value ?? 100), data.TotalCount);
        }

        /// <summary>
        /// The int constraints mean a non-numeric id or status segment does not match this route at
        /// all.
        /// </summary>
        [HttpPost]
        [Route("{id:int}/status/{status:int}")]
        public async Task<OrderInfo> ChangeStatus(int id, int status)
        {
            var uid = HttpContext.User.FindFirstValue("id");

            return await _orderService.ChangeStatus(id, status, uid);
        }

        [HttpGet]
        [Route("{id}/links")]
        public async Task<IEnumerable<OrderRelationItem>> GetOrderLinks(int id)
        {
            return await _orderService.GetOrderLinks(id);
        }

        [HttpPost]
        [Route("{from}/link/{to}")]
        public async Task<OrderRelationItem> CreateLink(int from, int to, int type)
        {
            var uid = HttpContext.User.FindFirstValue("id");
            var userId = await userService.GetUserIdAsync(uid);

            // The integer type is cast straight to OrderLinkType. C# accepts any int in that cast,
            // so the number reaches the service unchanged.
            return await _orderService.CreateLink(from, to, (OrderLinkType)type, userId);
        }

        [HttpPut]
        [Route("{linkId}/{from}/link/{to}")]
        public async Task<OrderRelationItem> UpdateLink(int linkId, int from, int to, int type)
        {
            var uid = HttpContext.User.FindFirstValue("id");
            var userId = await userService.GetUserIdAsync(uid);

            // Replaces the link identified by linkId with the given endpoints and type, using the
            // resolved user id.
            return await _orderService.UpdateLink(linkId, from, to, (OrderLinkType)type, userId);
        }


        [HttpDelete]
        [Route("{id}/link")]
        public async Task RemoveLink(int id)
        {
            var uid = HttpContext.User.FindFirstValue("id");
            var userId = await userService.GetUserIdAsync(uid);

            await _orderService.RemoveLink(id, userId);
        }

        [HttpGet]
        [Route("{id}/link/order/search")]
        public async Task<IEnumerable<OrderListItem>> SearchOrderForLink(int id, int type, string term)
        {
            var uid = HttpContext.User.FindFirstValue("id");

            // The link type narrows which orders can match the search term for order id; the raw
            // claim string is passed.
            return await _orderService.SearchOrderForLink(id, (OrderLinkType)type, term, uid);
        }

        [HttpGet]
        [Route("{id}/artifacts")]
        public async Task<PageResult<ArtifactListItem>> GetOrderArtifacts_mk2(int id, ODataQueryOptions<ArtifactListItem> options)
        {
            // Same defaults as GetOrders, but here the options are applied in this method instead
            // of in the service.
            options.Context.DefaultQuerySettings.EnableCount = true;
            options.Context.DefaultQuerySettings.EnableOrderBy = true;
            options.Context.DefaultQuerySettings.EnableFilter = true;
            var uid = HttpContext.User.FindFirstValue("id");

            var artifacts = await _orderService.GetOrderArtifacts(id, uid);

            // The whole artifact set for the order is loaded into memory before any OData option
            // is applied. Filtering, ordering and paging therefore run in memory over the full
            // list.
            var queryResult = await artifacts.ToListAsync();

            var filteredArtifacts = (options.ApplyTo(queryResult.AsQueryable()) as IQueryable<ArtifactListItem>);

            // The count ignores paging. Without $filter it is the full list size; with one, the
            // filter alone is reapplied to the full list. Example: 40 artifacts, 12 matching the
            // filter, $top=10 gives a page of 10 and a count of 12.
            return new PageResult<ArtifactListItem>(filteredArtifacts, Request.GetNextPageLink(options?.Top?.Value ?? 100),
                options.Filter == null ? queryResult.Count : options.Filter.ApplyTo(queryResult.AsQueryable(), new ODataQuerySettings()).Cast<ArtifactListItem>().Count());
        }


        /// <summary>
        /// The request size limit is lifted, and the body is read as a multipart stream by
        /// MultipartRequestHelper rather than through bound parameters.
        /// </summary>
        [HttpPost]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        [Route("{id}/artifact/repo")]
        [DisableRequestSizeLimit]
        [DisableFormValueModelBinding]
        public async Task<IActionResult> CreateRepoArtifact(int id, CancellationToken cancellationToken)
        {
            try
            {
                // The multipart section named "actionData" must carry JSON metadata; the file
                // stream is read from the same request.
                var fileData = await MultipartRequestHelper.GetFileStreamData(Request, "actionData", cancellationToken);

                if (fileData.JsonContent == null)
                {
                    // Thrown inside the try, so it goes through the same catch handling as every
                    // other failure below.
                    throw new InvalidDataException("No actionData");
                }

                // The "artifact" object of the metadata becomes the DTO. Its Type is then forced
                // to Repo, whatever the client sent.
                var dto = fileData.JsonContent.GetDto<ArtifactDto>("artifact");
                dto.Type = ArtifactType.Repo;
                var uid = HttpContext.User.FindFirstValue("id");
                var userId = await userService.GetUserIdAsync(uid);

                // The parsed file data and the cancellation token go to the service, which
                // receives the upload stream together with the resolved user id.
                var data = await _orderService.CreateArtifact(id, dto, fileData, userId, cancellationToken);
                return Ok(data);
            }
            catch (Exception ex)
            {
                // Exceptions the helper recognises as business errors return its prepared result.
                // Everything else is logged with the request path and returned as a 500 JSON body
                // carrying the exception message.
                var businessExceptionResult = ErrorHelper.GetBusinessErrorResult(ex);
                if (businessExceptionResult != null) return businessExceptionResult;

                log.LogError(ex, "Exception on {0}", HttpContext.Request.Path);

                var result = new JsonResult(new ErrorResponse { Message = ex.Message });
                result.StatusCode = 500;
                return result;
            }
        }

        [HttpPost]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        [Route("{id}/artifact/link")]
        public async Task<ArtifactDto> CreateLinkArtifact(int id, ArtifactDto dto, CancellationToken cancellationToken)
        {
            // Link artifacts carry no file, so null is passed where the upload passes file data;
            // Type is forced to Link.
            dto.Type = ArtifactType.Link;
            var uid = HttpContext.User.FindFirstValue("id");
            var userId = await userService.GetUserIdAsync(uid);

            return await _orderService.CreateArtifact(id, dto, null, userId, cancellationToken);
        }

        [HttpPut]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        [Route("{id}/artifact")]
        public async Task<ArtifactDto> UpdateArtifact(int id, [FromBody] ArtifactDto dto)
        {
            var uid = HttpContext.User.FindFirstValue("id");
            var userId = await userService.GetUserIdAsync(uid);

            // The last argument is true when the caller has the Customer or Engineer role and
            // false for a caller who is only an Administrator.
            return await _orderService.UpdateArtifact(id, dto, userId, HttpContext.User.IsInRole("Customer") || HttpContext.User.IsInRole("Engineer"));
        }

        [HttpDelete]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        [Route("{id}/artifact")]
        public async Task DeleteArtifact(int id)
        {
            var uid = HttpContext.User.FindFirstValue("id");
            var userId = await userService.GetUserIdAsync(uid);

            await _orderService.DeleteArtifact(id, userId);
        }

        [HttpGet]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        [Route("{id}/artifact")]
        public async Task<IActionResult> DownloadArtifact(int id)
        {
            try
            {
                // The service result supplies the bytes, content type and file name. Passing the
                // file name makes the response name the download after it.
                var file = await _orderService.DownloadArtifact(id);

                return File(file.Data, file.ContentType, file.FileName);
            }
            catch (Exception ex)
            {
                // Error handling mirrors CreateRepoArtifact: business errors first, then a logged
                // 500 with the exception message.
                var businessExceptionResult = ErrorHelper.GetBusinessErrorResult(ex);
                if (businessExceptionResult != null) return businessExceptionResult;

                log.LogError(ex, "Exception on {0}", HttpContext.Request.Path);

                var result = new JsonResult(new ErrorResponse { Message = ex.Message });
                result.StatusCode = 500;

                return result;
            }
        }


        [HttpGet]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        [Route("{orderId}/find/artifact")]
        public async Task<int[]> FindArtifactsByName(int orderId, string name)
        {
            // Returns the ids of the order's artifacts that the service matches by name, not the
            // artifacts themselves.
            return await _orderService.FindArtifactsByName(orderId, name);
        }

        [HttpGet]
        [Route("{id}/message/requests")]
        public async Task<IEnumerable<MessageDto>> GetRequests(int id)
        {
            // Requests are readable by all three roles, while notes and the full message list need
            // Administrator or Engineer.
            return await _orderService.GetMessages(id, MessageType.Request);
        }

        [HttpGet]
        [Authorize(Roles = "Administrator,Engineer")]
        [Route("{id}/message/notes")]
        public async Task<IEnumerable<MessageDto>> GetNotes(int id)
        {
            return await _orderService.GetMessages(id, MessageType.Note);
        }

        [HttpGet]
        [Authorize(Roles = "Administrator,Engineer")]
        [Route("{id}/messages")]
        public async Task<IEnumerable<MessageDto>> GetMessages(int id)
        {
            return await _orderService.GetMessages(id);
        }

        [HttpPost]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        [Route("{id}/message/request")]
        public async Task<MessageDto> CreateRequest(int id, [FromBody] MessageDto message)
        {
            var uid = HttpContext.User.FindFirstValue("id");
            var userId = await userService.GetUserIdAsync(uid);

            // The route id and the fixed Request type overwrite whatever the body sent, so this
            // endpoint cannot create a note or attach a message to another order.
            message.OrderId = id;
            message.Type = MessageType.Request;

            return await _orderService.CreateMessage(message, userId);
        }

        [HttpPost]
        [Authorize(Roles = "Administrator,Engineer")]
        [Route("{id}/message/note")]
        public async Task<MessageDto> CreateNote(int id, [FromBody] MessageDto message)
        {
            var uid = HttpContext.User.FindFirstValue("id");
            var userId = await userService.GetUserIdAsync(uid);

            // Same overwrite as CreateRequest, but with the Note type; customers cannot reach this
            // action.
            message.OrderId = id;
            message.Type = MessageType.Note;

            return await _orderService.CreateMessage(message, userId);
        }

        [HttpPut]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        [Route("{id}/message")]
        public async Task<MessageDto> UpdateMessage(int id, [FromBody] MessageDto message)
        {
            var uid = HttpContext.User.FindFirstValue("id");
            var userId = await userService.GetUserIdAsync(uid);

            // The route id replaces any Id in the body, so the route decides which message is
            // updated.
            message.Id = id;

            // The role flag is computed as in UpdateArtifact and passed alongside the resolved
            // user id.
            return await _orderService.UpdateMessage(message, userId, HttpContext.User.IsInRole("Customer") || HttpContext.User.IsInRole("Engineer"));
        }

        [HttpDelete]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        [Route("{id}/message")]
        public async Task RemoveMessage(int id)
        {
            var uid = HttpContext.User.FindFirstValue("id");
            var userId = await userService.GetUserIdAsync(uid);

            // Removal passes the same Customer-or-Engineer flag as the update.
            await _orderService.RemoveMessage(id, userId, HttpContext.User.IsInRole("Customer") || HttpContext.User.IsInRole("Engineer"));
        }

        [HttpGet]
        [Route("{orderTypeId}/search")]
        public async Task<List<OrderListItem>> SearchOrder(int orderTypeId, [FromQuery] string term, [FromQuery] bool allowEmptyTerm = false)
        {
            // allowEmptyTerm defaults to false when the query string omits it; no caller identity
            // is passed here.
            return await _orderService.SearchOrder(orderTypeId, term, allowEmptyTerm);
        }

        [HttpGet]
        [Route("project/{projectId}/search")]
        public async Task<PageResult<OrderListItem>> SearchOrderByProject(ODataQueryOptions<OrderListItem> options, int projectId, [FromQuery] string term, [FromQuery] int? orderTypeId)
        {
            // Same OData defaults as GetOrders; the search is scoped to the project and optionally
            // to one order type.
            options.Context.DefaultQuerySettings.EnableCount = true;
            options.Context.DefaultQuerySettings.EnableOrderBy = true;
            options.Context.DefaultQuerySettings.EnableFilter = true;
            var uid = HttpContext.User.FindFirstValue("id");

            var data = await _orderService.SearchOrderByProject(options, projectId, term, uid, orderTypeId);

            // Built exactly like GetOrders: service rows and total, with a next-page link sized by
            // $top or 100.
            return new PageResult<OrderListItem>(data.Orders, Request.GetNextPageLink(options?.Top?.Value ?? 100), data.TotalCount);
        }

        [HttpGet]
        [Route("{orderId}/workflow")]
        public async Task<IEnumerable<OrderStatusDto>> GetWorkflowByOrderId(int orderId)
        {
            // The order is first resolved to its order type, and the workflow statuses of that
            // type are then returned with the false flag.
            var orderTypeId = await _orderService.GetOrderTypeId(orderId);
            return await workflowService.GetWorkflowByOrderTypeId(orderTypeId, false);
        }

        [HttpGet]
        [Route("{orderId}/subscribers")]
        public async Task<IEnumerable<SubscriptionListItem>> GetOrderSubscribers(int orderId)
        {
            var uid = HttpContext.User.FindFirstValue("id");
            // The false flag lists all subscribers. CheckIfUserSubscribed passes true and keeps
            // only the first entry.
            return await _notificationService.GetOrderSubscribersAsync(orderId, uid, false);
        }

        [HttpPost]
        [Route("{orderId}/subscriber")]
        public async Task<SubscriptionDto> CreateOrderSunbscriber(int orderId, [FromBody]SubscriptionDto subscriber)
        {
            var uid = HttpContext.User.FindFirstValue("id");
            // Only UserId is taken from the posted body; the order comes from the route and the
            // acting user from the claim.
            return await _notificationService.CreateOrderSubscriberAsync(orderId, uid, subscriber.UserId);
        }

        [HttpDelete]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        [Route("{orderId}/subscriber/{subscribtionId}")]
        public async Task DeleteSubscriber(int orderId, int subscribtionId)
        {
            var uid = HttpContext.User.FindFirstValue("id");
            // Both the order id and the subscription id are passed along with the claim.
            await _notificationService.DeleteOrderSubscriberAsync(orderId, uid, subscribtionId);
        }

        [HttpGet]
        [Route("{orderId}/subscriber/findavailable")]
        public async Task<IEnumerable<Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.User.UserListItem>> FindAvailableSubscribers(int orderId, string term)
        {
            var uid = HttpContext.User.FindFirstValue("id");
            // The term narrows which users are offered as possible subscribers of this order.
            return await _notificationService.FindAvailableSubscriberForOrdersAsync(orderId, uid, term);
        }

        [HttpGet]
        [Route("{orderId}/subscriber/current")]
        public async Task<SubscriptionListItem> CheckIfUserSubscribed(int orderId)
        {
            var uid = HttpContext.User.FindFirstValue("id");
            var subscribers = await _notificationService.GetOrderSubscribersAsync(orderId, uid, true);

            // Yields null when the list is empty. ASP.NET Core then answers 204 No Content by
            // default instead of a JSON body.
            return subscribers.FirstOrDefault();
        }

        [HttpPost]
        [Route("{orderId}/subscriber/current")]
        public async Task<SubscriptionDto> SubscribeCurrentUser(int orderId)
        {
            var uid = HttpContext.User.FindFirstValue("id");
            // Subscribes the caller identified by the claim; no user id is read from the request.
            return await _notificationService.SubscribeCurrentUserForOrderAsync(orderId, uid);
        }

        [HttpDelete]
        [Route("{orderId}/subscriber/current")]
        public async Task UnsubscribeCurrentUser(int orderId)
        {
            var uid = HttpContext.User.FindFirstValue("id");
            // The reverse of SubscribeCurrentUser, again keyed only by the order and the claim.
            await _notificationService.UnsubscribeCurrentUserFromOrderAsync(orderId, uid);
        }

        [HttpGet]
        [Route("orderlastnumber")]
        public async Task<int> GetOrderLastNumber(int projectId)
        {
            // projectId comes from the query string; if it is omitted, the non-nullable int binds
            // to 0.
            return await _orderService.GetOrderLastNumberAsync(projectId);
        }

        [HttpGet]
        [Route("packagelastnumber")]
        public async Task<int> GetPackageLastNumber(int projectId)
        {
            // Same binding as GetOrderLastNumber, but asking for the package counter.
            return await _orderService.GetPackageLastNumberAsync(projectId);
        }

        /// <summary>
        /// This action and the similar lookup actions below take organizationId before projectId,
        /// but pass projectId first to the service.
        /// </summary>
        [HttpGet]
        [Route("statuses")]
        public async Task<List<string>> GetOrderStatuses(int? organizationId, int? projectId)
        {
            var uid = HttpContext.User.FindFirstValue("id");
            return await _orderService.GetOrderStatusesAsync(projectId, organizationId, uid);
        }

        [HttpGet]
        [Route("orderTypes")]
        public async Task<List<string>> GetOrderTypes(int? organizationId, int? projectId)
        {
            // Overloads the GetOrderTypes(int id) method by parameter list. The two are told apart
            // by their different routes.
            var uid = HttpContext.User.FindFirstValue("id");
            return await _orderService.GetOrderTypesAsync(projectId, organizationId, uid);
        }

        [HttpGet]
        [Route("packagingTechnologies")]
        public async Task<List<string>> GetPackagingTechnologies(int? organizationId, int? projectId)
        {
            var uid = HttpContext.User.FindFirstValue("id");
            return await _orderService.GetPackagingTechnologiesAsync(projectId, organizationId, uid);
        }

        [HttpGet]
        [Route("complexities")]
        public async Task<List<string>> GetComplexities(int? organizationId, int? projectId)
        {
            var uid = HttpContext.User.FindFirstValue("id");
            return await _orderService.GetComplexitiesAsync(projectId, organizationId, uid);
        }

        [HttpGet]
        [Route("priorities")]
        public async Task<List<string>> GetPriorities(int? organizationId, int? projectId)
        {
            var uid = HttpContext.User.FindFirstValue("id");
            // Same argument order as the other lookups, projectId first; it calls GetPriorities on
            // the service.
            return await _orderService.GetPriorities(projectId, organizationId, uid);
        }

        [HttpGet]
        [Route("users/assignee")]
        public async Task<List<string>> GetAssigneeListAsync(int? organizationId, int? projectId)
        {
            var uid = HttpContext.User.FindFirstValue("id");
            // The four user lookups differ only in the attribute name string passed last
            // ("Assignee", "Creator", "QAEngineer", "PackagingEngineer"). That string must match
            // the name the service uses for that attribute.
            return await _orderService.GetUserAttributeValuesAsync(projectId, organizationId, uid, "Assignee");
        }

        [HttpGet]
        [Route("users/creator")]
        public async Task<List<string>> GetCreatorListAsync(int? organizationId, int? projectId)
        {
            var uid = HttpContext.User.FindFirstValue("id");
            return await _orderService.GetUserAttributeValuesAsync(projectId, organizationId, uid, "Creator");
        }

        [HttpGet]
        [Route("users/qaEngineer")]
        public async Task<List<string>> GetQAEngineerListAsync(int? organizationId, int? projectId)
        {
            var uid = HttpContext.User.FindFirstValue("id");
            return await _orderService.GetUserAttributeValuesAsync(projectId, organizationId, uid, "QAEngineer");
        }

        [HttpGet]
        [Route("users/packagingEngineer")]
        public async Task<List<string>> GetPackagingEngineerListAsync(int? organizationId, int? projectId)
        {
            var uid = HttpContext.User.FindFirstValue("id");
            return await _orderService.GetUserAttributeValuesAsync(projectId, organizationId, uid, "PackagingEngineer");
        }
    }
}
