/*
 * Serves the public integration API: it reads projects, users, order types, attributes, statuses
 * and orders, and creates and updates orders, mapping everything into the PublicApi DTOs. The
 * token check is a separate method, so the caller runs CheckApiIsEnabledAndTokenExists before the
 * others; no other method here checks the token. Reads go to the EF context directly or through
 * the project, user, workflow, storage and SLA services. An order is addressed by numeric id or by
 * a record id of the form short name, dash, number, and FindOrderAsync resolves both. Every method
 * that returns an order reloads it through GetOrder, so the reply shows the stored attribute
 * values. Writes act as the user whose login is read from the token's "id" claim.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNet.OData.Query;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json.Linq;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Order;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.PublicApi;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Workflow;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Order;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.Common;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;

namespace Tordadex.VALVINEX.ApplicationMonitor.Services.Services
{
    /// <summary>
    /// The public API for integrations holding a token made in the system settings; orders are changed in the name of
    /// the user who made the token.
    /// </summary>
    public class PublicApiService
    {
        /// <summary>
        /// Each dependency is injected once per instance. The context is queried directly for
        /// orders, attribute values and API tokens; the other services are used for their own
        /// entities.
        /// </summary>
        private readonly AppDbContext _context;
        private readonly ISystemSettingsService _systemSettingsService;
        private readonly IUserService _userService;
        private readonly IProjectService _projectService;
        private readonly IOrderService _orderService;
        private readonly IWorkflowService _workflowService;
        private readonly IStorageService _storageService;
        private readonly ISlaTrackerService _slaTrackerService;

        public PublicApiService(AppDbContext context, ISystemSettingsService systemSettingsService, IUserService userService, IProjectService projectService,
            IOrderService orderService, IWorkflowService workflowService, IStorageService storageService, ISlaTrackerService slaTrackerService)
        {
            _context = context;
            _systemSettingsService = systemSettingsService;
            _userService = userService;
            _projectService = projectService;
            _orderService = orderService;
            _workflowService = workflowService;
            _storageService = storageService;
            _slaTrackerService = slaTrackerService;
        }

        /// <summary>
        /// Kept as an expression tree rather than a compiled delegate, so EF can translate it into
        /// SQL and later filters on RecordId still run in the database. It is shared by
        /// GetOrdersQuery and FindOrderAsync. For example, project short name "ABC" and order
        /// number 42 give the RecordId "ABC-42".
        /// </summary>
        private static readonly Expression<Func<TabOrder, PublicApiOrderListItem>> ToListItem = o => new PublicApiOrderListItem
        {
            Id = o.Id,
            RecordId = o.Project.ShortName + "-" + o.Number,
            Number = o.Number,
            OrderTypeId = o.OrderTypeId,
            OrderType = o.OrderType.Name,
            Status = o.Status.Name,
            Created = o.Created,
            Modified = o.Modified
        };

        /// <summary>
        /// The checks run in a fixed order. A disabled API is reported as a business error before
        /// any token lookup. A null key is rejected as forbidden without querying. Any other key
        /// must equal a stored token exactly.
        /// </summary>
        public async Task CheckApiIsEnabledAndTokenExists(string apiKey, CancellationToken cancellationToken)
        {
            if (!await _systemSettingsService.GetEnabledApiAsync())
                throw new BusinesException("The public API is disabled");
            if (apiKey == null || !await _context.ApiTokens.AnyAsync(t => t.Token == apiKey, cancellationToken))
                throw new ForbidenException("The API token is not found");
        }

        public async Task<IEnumerable<PublicApiProjectListItem>> GetProjects(CancellationToken cancellationToken)
        {
            // Projects come as the project service supplies them, sorted by name. CompanyName is
            // exposed as Company.
            return await _projectService.GetProjects().OrderBy(p => p.Name)
                .Select(p => new PublicApiProjectListItem { Id = p.Id, Name = p.Name, ShortName = p.ShortName, Company = p.CompanyName }).ToListAsync(cancellationToken);
        }

        public async Task<IEnumerable<PublicApiUserListItem>> GetUsers(CancellationToken cancellationToken)
        {
            // Blocked users are included and flagged through IsBlocked rather than filtered out.
            return await _userService.GetUsers().OrderBy(u => u.FullName)
                .Select(u => new PublicApiUserListItem { Id = u.Id, FullName = u.FullName, Email = u.Email, IsBlocked = u.IsBlocked }).ToListAsync(cancellationToken);
        }

        public async Task<IEnumerable<PublicApiUserListItem>> GetProjectUsers(int projectId, CancellationToken cancellationToken)
        {
            // Same shape and order as GetUsers, limited to the users the project service returns
            // for the project.
            return await _projectService.GetProjectUsers(projectId).OrderBy(u => u.FullName)
                .Select(u => new PublicApiUserListItem { Id = u.Id, FullName = u.FullName, Email = u.Email, IsBlocked = u.IsBlocked }).ToListAsync(cancellationToken);
        }

        public async Task<IEnumerable<PublicApiOrderTypeDto>> GetOrderTypes(int projectId, CancellationToken cancellationToken)
        {
            // The workflow service returns a finished list, so this mapping runs in memory.
            // Enabled and disabled types are both returned and told apart by IsEnabled.
            return (await _workflowService.GetOrderTypes(projectId, false, false))
                .Select(t => new PublicApiOrderTypeDto { Id = t.Id, Name = t.Name, IsEnabled = t.IsEnabled }).ToList();
        }

        private async Task<OrderTypeDto> GetOrderTypeAsync(int orderTypeId)
        {
            var type = await _workflowService.GetOrderType(orderTypeId);
            // A removed order type counts as missing. GetAttributes and GetStatuses both rely on
            // this throw to reject unknown types.
            return type == null || type.IsRemoved ? throw new NotFoundEntityException("Order type is not found") : type;
        }

        public async Task<IEnumerable<PublicApiAttributeTemplateDto>> GetAttributes(int orderTypeId, CancellationToken cancellationToken)
        {
            var type = await GetOrderTypeAsync(orderTypeId);
            // An order type with no object template asks the storage service for template id 0.
            // The attribute type enum is sent as its name string.
            return (await _storageService.GetAttributesAsync(type.ObjTemplateId ?? 0)).Select(a => new PublicApiAttributeTemplateDto
            {
                Id = a.Id,
                Name = a.Name,
                DisplayName = a.DisplayName,
                Type = a.Type.ToString(),
                IsRequired = a.IsRequired
            }).ToList();
        }

        public async Task<IEnumerable<PublicApiOrderStatusDto>> GetStatuses(int orderTypeId)
        {
            // Called only for its throw, so an unknown or removed type gives a not-found error
            // rather than an empty status list.
            await GetOrderTypeAsync(orderTypeId);
            return (await _workflowService.GetWorkflowByOrderTypeId(orderTypeId, false))
                .Select(s => new PublicApiOrderStatusDto { Id = s.Id, Name = s.Name, IsInitial = s.IsInitial, IsFinal = s.IsFinal }).ToList();
        }

        public async Task<IEnumerable<PublicApiOrderListItem>> GetOrders(int projectId, CancellationToken cancellationToken)
        {
            // Passing null options gives the full, unpaged list, ordered by id.
            return await GetOrdersQuery(projectId, null).ToListAsync(cancellationToken);
        }

        /// <summary>
        /// The orders of the project as an EF query; the caller applies the OData options.
        /// </summary>
        public IQueryable<PublicApiOrderListItem> GetOrdersQuery(int projectId, ODataQueryOptions<PublicApiOrderListItem> options)
        {
            // Removed orders are filtered out and the rest ordered by id before the projection,
            // which gives callers who page the query a fixed order.
            return _context.Orders.Where(o => o.ProjectId == projectId && !o.IsRemoved).OrderBy(o => o.Id).Select(ToListItem);
        }

        private async Task<PublicApiOrderListItem> FindOrderAsync(string orderIdOrRecordId, CancellationToken cancellationToken)
        {
            var orders = _context.Orders.Where(o => !o.IsRemoved).Select(ToListItem);
            // Text that parses as an int is treated as an order id, and anything else as a record
            // id. For example, "57" matches Id 57, while "ABC-42" is matched against RecordId.
            orders = int.TryParse(orderIdOrRecordId, out var id) ? orders.Where(o => o.Id == id) : orders.Where(o => o.RecordId == orderIdOrRecordId);
            // A missing order and a removed order both end here as not found.
            return await orders.FirstOrDefaultAsync(cancellationToken) ?? throw new NotFoundEntityException("Order is not found");
        }

        public async Task<PublicApiOrderDto> GetOrder(string orderIdOrRecordId, CancellationToken cancellationToken)
        {
            var order = await FindOrderAsync(orderIdOrRecordId, cancellationToken);
            // Attribute values are stored as JSON text. Each one is parsed into a JToken so the
            // reply carries typed values. The dictionary is keyed by attribute name, and
            // ToDictionary throws if a name repeats.
            var values = await _context.OrderAttributeValues.Where(v => v.OrderId == order.Id)
                .Select(v => new { v.Attribute.Name, v.Value }).ToListAsync(cancellationToken);
            return new PublicApiOrderDto
            {
                Id = order.Id,
                RecordId = order.RecordId,
                OrderTypeId = order.OrderTypeId,
                Status = order.Status,
                Attributes = values.ToDictionary(v => v.Name, v => (object)JToken.Parse(v.Value))
            };
        }

        /// <summary>
        /// The login of the user who made the token (its "id" claim).
        /// </summary>
        private static string LoginOf(string apiKey)
        {
            // First throws when the token has no "id" claim. The claim value is the login that
            // UpdateOrder and CreateOrder act under.
            return new JwtSecurityTokenHandler().ReadJwtToken(apiKey).Claims.First(c => c.Type == "id").Value;
        }

        public async Task<PublicApiOrderDto> UpdateOrder(string orderIdOrRecordId, dynamic data, string apiKey, CancellationToken cancellationToken)
        {
            var order = await FindOrderAsync(orderIdOrRecordId, cancellationToken);
            // When the data is not a JObject, or parsing yields no values, the change set is
            // empty.
            var changes = new OrderObject { Values = ObjectData.FromJson(data as JObject)?.Values ?? new Dictionary<string, JToken>() };
            // The token's login is turned into a user id here, so the change is recorded as that
            // user.
            await _orderService.UpdateOrder(order.Id, changes, await _userService.GetUserIdAsync(LoginOf(apiKey)));
            // Reloads by the numeric id string, so the lookup goes through the id branch and
            // returns the values as stored after the update.
            return await GetOrder(order.Id.ToString(), cancellationToken);
        }

        public async Task<PublicApiOrderDto> CreateOrder(int orderTypeId, dynamic data, int actorId, string apiKey, CancellationToken cancellationToken)
        {
            // Unlike UpdateOrder, the login is passed to the order service as is, with no user-id
            // lookup here.
            TabOrder order = await _orderService.CreateOrder(orderTypeId, LoginOf(apiKey), ObjectData.FromJson(data as JObject), null);
            return await GetOrder(order.Id.ToString(), cancellationToken);
        }

        public async Task<PublicApiOrderSlaDto> GetOrderSlaAsync(string orderIdOrRecordId, CancellationToken cancellationToken)
        {
            var order = await FindOrderAsync(orderIdOrRecordId, cancellationToken);
            // Passing true makes the SLA service fill in per-metric results, so Metrics is not
            // null when it is mapped below. The overall State stays null when no metric applies.
            var sla = await _slaTrackerService.GetOrderSlaStatus(order.Id, cancellationToken, true);
            return new PublicApiOrderSlaDto
            {
                OrderId = sla.OrderId,
                State = sla.State?.ToString(),
                TargetDate = sla.TargetDate,
                DueDate = sla.DueDate,
                Metrics = sla.Metrics.Select(m => new PublicApiOrderSlaMetricDto
                {
                    Name = m.Name,
                    State = m.State.ToString(),
                    ElapsedHours = m.ElapsedHours,
                    TargetHours = m.TargetHours,
                    TargetDate = m.TargetDate
                }).ToList()
            };
        }
    }
}
