/*
 * Reads and changes orders and the records attached to them: attribute values, links, messages and
 * artifacts. Reads are limited to projects the user can reach through IProjectService. Most writes
 * first call FindOrder, which loads the order or throws not-found or forbidden. They then change
 * tracked entities and call AddHistory before SaveChangesAsync. AddHistory stages a HistoryEntry
 * and passes it to the notification service, so one save stores the change, its history and the
 * subscriber notifications. Order removal is queued as a RemoveOrderTask, and its progress is read
 * back from the order row. The filter lookup lists draw distinct statuses, types and attribute
 * values from the same visible-order scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNet.OData.Query;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Common;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Order;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Order;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.Common;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;

namespace Tordadex.VALVINEX.ApplicationMonitor.Services.Services
{
    public class OrderService : IOrderService
    {
        private readonly AppDbContext _context;
        private readonly IProjectService _projectService;
        private readonly ITaskQueue _taskQueue;
        private readonly INotificationService _notificationService;

        public OrderService(AppDbContext context, IProjectService projectService, ITaskQueue taskQueue, INotificationService notificationService)
        {
            _context = context;
            _projectService = projectService;
            _taskQueue = taskQueue;
            _notificationService = notificationService;
        }

        /// <summary>
        /// Kept as an expression tree, so Entity Framework turns the projection into SQL.
        /// Navigation properties such as Project.Name become joins without any Include.
        /// </summary>
        private static readonly Expression<Func<TabOrder, OrderListItem>> ToListItem = o => new OrderListItem
        {
            Id = o.Id,
            Number = o.Number,
            ProjectId = o.ProjectId,
            Project = o.Project.Name,
            OrderTypeId = o.OrderTypeId,
            OrderType = o.OrderType.Name,
            StatusId = o.StatusId,
            Status = o.Status.Name,
            ParentId = o.ParentId,
            Created = o.Created,
            Modified = o.Modified,
            IsRemoved = o.IsRemoved
        };

        private static readonly Expression<Func<TabOrder, OrderInfo>> ToInfo = o => new OrderInfo
        {
            Id = o.Id,
            Number = o.Number,
            ProjectId = o.ProjectId,
            OrderTypeId = o.OrderTypeId,
            OrderType = o.OrderType.Name,
            StatusId = o.StatusId,
            Status = o.Status.Name,
            IsRemoved = o.IsRemoved
        };

        /// <summary>
        /// Ids of the projects the login can reach, optionally narrowed to one company.
        /// </summary>
        private async Task<List<int>> ProjectIds(string login, int? companyId = null)
        {
            return (await _projectService.GetAvailableProjects(login, companyId)).Select(p => p.Id).ToList();
        }

        private async Task<IQueryable<TabOrder>> VisibleOrders(string login, int? companyId = null)
        {
            // With no login there is no project restriction; removed orders are included too, and
            // callers filter them out themselves.
            if (login == null)
                return _context.Orders;
            var projects = await ProjectIds(login, companyId);
            // The project id list is sent to the database as an IN list.
            return _context.Orders.Where(o => projects.Contains(o.ProjectId));
        }

        private Task<string> Login(int userId)
        {
            // Returns null when the person has no logon.
            return _context.Logons.Where(l => l.PersonId == userId).Select(l => l.Login).FirstOrDefaultAsync();
        }

        /// <summary>
        /// Type and status are always included because callers read OrderType.ObjTemplateId and
        /// Status.Name. With details set, attribute values and their templates are loaded as well.
        /// The order is looked up before the project check, so an order in an unreachable project
        /// raises ForbidenException rather than not-found. Removed orders are found only when
        /// removed is true.
        /// </summary>
        private async Task<TabOrder> FindOrder(int id, string login, bool removed = false, bool details = false)
        {
            IQueryable<TabOrder> query = _context.Orders.Include(o => o.OrderType).Include(o => o.Status);
            if (details)
                query = query.Include(o => o.Values).ThenInclude(v => v.Attribute);
            var order = await query.FirstOrDefaultAsync(o => o.Id == id && (removed || !o.IsRemoved))
                ?? throw new NotFoundEntityException("Order not found");
            if (login != null && !(await ProjectIds(login)).Contains(order.ProjectId))
                throw new ForbidenException("Access denied");
            return order;
        }

        private async Task<TabOrder> FindOrder(int id, int userId, bool details = false)
        {
            return await FindOrder(id, await Login(userId), false, details);
        }

        /// <summary>
        /// Add returns the tracked entry before any save, so the entry's id is not yet assigned
        /// when subscribers are notified. The caller's next SaveChanges stores both the history
        /// entry and the notification rows.
        /// </summary>
        private void AddHistory(int orderId, HistoryAction action, int userId, string name, string oldValue = null, string newValue = null)
        {
            _notificationService.NotifySubscribers(_context.History.Add(new HistoryEntry
            {
                Subject = ActionSubjectType.Order,
                EntityId = orderId,
                Action = action,
                InitiatorId = userId,
                CreationDate = DateTime.UtcNow,
                Name = name,
                OldValue = oldValue,
                NewValue = newValue
            }).Entity);
        }

        private static string ToText(JToken token)
        {
            // A missing token or JSON null gives null, and a string token gives its raw text
            // without quotes. Any other token gives compact JSON. For example, 5 gives "5", true
            // gives "true" and [1,2] gives "[1,2]".
            return token == null || token.Type == JTokenType.Null ? null : token.Type == JTokenType.String ? (string)token : JsonConvert.SerializeObject(token);
        }

        private static bool IsEmpty(JToken token)
        {
            // Null, JSON null, "" and whitespace-only strings count as empty. The number 0 is not
            // empty, because its text is "0".
            return string.IsNullOrWhiteSpace(ToText(token));
        }

        /// <summary>
        /// Applies OData in memory to an already loaded list. With no options, every item is
        /// returned and counted. TotalCount is taken after $filter but before paging, so it gives
        /// the number of matches rather than the page size.
        /// </summary>
        private static OrderListResult Page(ODataQueryOptions<OrderListItem> options, List<OrderListItem> items)
        {
            var query = items.AsQueryable();
            if (options == null)
                return new OrderListResult { Orders = items, TotalCount = items.Count };
            var filtered = options.Filter == null ? query : options.Filter.ApplyTo(query, new ODataQuerySettings()).Cast<OrderListItem>();
            // $select and $expand are passed as options to ignore. The result therefore stays a
            // sequence of OrderListItem, and the cast succeeds.
            var page = (IQueryable<OrderListItem>)options.ApplyTo(query, AllowedQueryOptions.Select | AllowedQueryOptions.Expand);
            return new OrderListResult { Orders = page.ToList(), TotalCount = filtered.Count() };
        }

        private static IQueryable<TabOrder> Matching(IQueryable<TabOrder> query, string term)
        {
            // An order matches if its number as text contains the term, so "12" matches 12, 112
            // and 1203, or if any stored value contains it. Stored values are serialized JSON, so
            // the string abc is matched inside "abc" with its quotes.
            return string.IsNullOrWhiteSpace(term) ? query
                : query.Where(o => o.Number.ToString().Contains(term) || o.Values.Any(v => EF.Functions.Like(v.Value, "%" + term + "%")));
        }

        public async Task<int> GetOrderTemplateId(int orderId)
        {
            // No login is passed, so there is no project check. A type without a template gives 0,
            // and a removed order throws not-found.
            return (await FindOrder(orderId, null)).OrderType.ObjTemplateId ?? 0;
        }

        public async Task<int> GetOrderTypeId(int orderId)
        {
            return (await FindOrder(orderId, null)).OrderTypeId;
        }

        public async Task<OrderData> GetOrder(int id, bool removed, int userId)
        {
            // Loads the order with details; a removed order is returned only when removed is true.
            return new OrderData(await FindOrder(id, await Login(userId), removed, true));
        }

        public async Task<OrderListItem> GetOrderItem(int id, string uid)
        {
            // Both lookups return only non-removed orders that the uid can see; a null uid sees
            // all of them.
            return await (await VisibleOrders(uid)).Where(o => o.Id == id && !o.IsRemoved).Select(ToListItem).FirstOrDefaultAsync()
                ?? throw new NotFoundEntityException("Order not found");
        }

        public async Task<OrderInfo> GetOrderInfo(int id, string uid)
        {
            return await (await VisibleOrders(uid)).Where(o => o.Id == id && !o.IsRemoved).Select(ToInfo).FirstOrDefaultAsync()
                ?? throw new NotFoundEntityException("Order not found");
        }

        public async Task<List<OrderListItem>> GetOrdersItemsAsync(int[] orderIds, string login, CancellationToken cancellationToken)
        {
            return await (await VisibleOrders(login)).Where(o => orderIds.Contains(o.Id) && !o.IsRemoved).Select(ToListItem).ToListAsync(cancellationToken);
        }

        public async Task<TabOrder> CreateOrder(int type, string uid, ObjectData orderData, int? parent)
        {
            // The template's attributes are loaded so the supplied values can be checked against
            // them.
            var orderType = await _context.OrderTypes.Include(t => t.ObjTemplate).ThenInclude(t => t.Attributes)
                .FirstOrDefaultAsync(t => t.Id == type && !t.IsRemoved) ?? throw new NotFoundEntityException("Order type not found");
            if (!orderType.IsEnabled)
                throw new BusinesException("Order type is disabled");
            if (!(await ProjectIds(uid)).Contains(orderType.ProjectId))
                throw new ForbidenException("Access denied");
            // Picks the starting status from the type's non-draft statuses. The initial one sorts
            // first because true sorts above false in descending order, and ties go to the lowest
            // id. For example, statuses 4 and 6 with 6 initial give 6; with none initial, the
            // lowest id is taken.
            var status = await _context.OrderStatuses.Where(s => s.OrderTypeId == type && !s.IsDraft)
                .OrderByDescending(s => s.IsInitial).ThenBy(s => s.Id).FirstOrDefaultAsync()
                ?? throw new BusinesException("Order type has no workflow");
            // The parent only has to exist and not be removed.
            if (parent.HasValue && !await _context.Orders.AnyAsync(o => o.Id == parent && !o.IsRemoved))
                throw new NotFoundEntityException("Parent order not found");

            // FirstAsync throws if no logon has this login.
            var userId = await _context.Logons.Where(l => l.Login == uid).Select(l => l.PersonId).FirstAsync();
            var order = new TabOrder
            {
                Number = await GetOrderLastNumberAsync(orderType.ProjectId) + 1,
                ProjectId = orderType.ProjectId,
                OrderType = orderType,
                Status = status,
                ParentId = parent,
                Created = DateTime.UtcNow,
                CreatedById = userId
            };
            // Missing order data is treated as an empty value set.
            var values = orderData?.Values ?? new Dictionary<string, JToken>();
            foreach (var attribute in orderType.ObjTemplate?.Attributes ?? new List<AttTemplate>())
            {
                // Keys match attribute names regardless of case. A missing key yields a default
                // pair whose Value is null, which counts as empty.
                var value = values.FirstOrDefault(v => string.Equals(v.Key, attribute.Name, StringComparison.OrdinalIgnoreCase)).Value;
                // The default is applied before the required check, so a required attribute that
                // has a default never fails for being empty.
                if (IsEmpty(value) && attribute.DefaultValue != null)
                    value = attribute.DefaultValue;
                if (IsEmpty(value) && attribute.IsRequired)
                    throw new BusinesException($"{attribute.Name} is required");
                // Only template attributes are stored, so unknown keys in the input are ignored.
                // Each value is stored as serialized JSON.
                if (!IsEmpty(value))
                    order.Values.Add(new OrderAttributeValue { Attribute = attribute, Value = JsonConvert.SerializeObject(value) });
            }
            _context.Orders.Add(order);
            // The first save assigns order.Id, which the history entry needs. The second save
            // stores the history and any notifications; the order is already saved if that second
            // save fails.
            await _context.SaveChangesAsync();
            AddHistory(order.Id, HistoryAction.Created, userId, null, null, order.Number.ToString());
            await _context.SaveChangesAsync();
            return order;
        }

        public async Task<ObjectData> UpdateOrder(int id, OrderObject order, int userId)
        {
            var entity = await FindOrder(id, userId, true);
            var attributes = await _context.AttTemplates.Where(a => a.ObjTemplateId == entity.OrderType.ObjTemplateId).ToListAsync();
            var changed = new ObjectData();
            // Only keys that the incoming object marks as changed are processed.
            foreach (var pair in order.Values.Where(v => order.IsChanged(v.Key)))
            {
                // An unknown attribute stops the update with an error before the save is reached.
                var attribute = attributes.FirstOrDefault(a => string.Equals(a.Name, pair.Key, StringComparison.OrdinalIgnoreCase))
                    ?? throw new BusinesException($"Unknown attribute {pair.Key}");
                if (IsEmpty(pair.Value) && attribute.IsRequired)
                    throw new BusinesException($"{attribute.Name} is required");
                var value = entity.Values.FirstOrDefault(v => v.AttributeId == attribute.Id);
                var oldText = value == null ? null : ToText(JToken.Parse(value.Value));
                // The comparison is by text. A stored "5" and an incoming 5 both read as "5", so
                // nothing changes. Clearing an attribute that has no stored value is also skipped.
                if (oldText == ToText(pair.Value) || value == null && IsEmpty(pair.Value))
                    continue;
                // An empty value deletes the stored row, a new value adds one, and otherwise the
                // stored JSON is overwritten.
                if (IsEmpty(pair.Value))
                    _context.OrderAttributeValues.Remove(value);
                else if (value == null)
                    entity.Values.Add(new OrderAttributeValue { Attribute = attribute, Value = JsonConvert.SerializeObject(pair.Value) });
                else
                    value.Value = JsonConvert.SerializeObject(pair.Value);
                AddHistory(id, HistoryAction.AttributeChanged, userId, attribute.Name, oldText, ToText(pair.Value));
                // Keyed by the template's own spelling of the name. The result holds only values
                // that actually changed.
                changed.Values[attribute.Name] = pair.Value;
            }
            // When nothing changed, nothing is saved and Modified keeps its old value.
            if (changed.Values.Count > 0)
            {
                entity.Modified = DateTime.UtcNow;
                entity.ModifiedById = userId;
                await _context.SaveChangesAsync();
            }
            return changed;
        }

        public async Task<OrderListResult> GetOrders(ODataQueryOptions<OrderListItem> options, string uid = null, bool? removed = null, int? companyId = null, int? projectId = null)
        {
            // A null removed flag means non-removed orders only; true returns only removed ones.
            var query = (await VisibleOrders(uid, companyId)).Where(o => o.IsRemoved == (removed ?? false));
            if (projectId.HasValue)
                query = query.Where(o => o.ProjectId == projectId);
            // Every matching row is loaded, and Page then filters and pages in memory.
            return Page(options, await query.Select(ToListItem).ToListAsync());
        }

        public async Task<OrderListResult> SearchOrderByProject(ODataQueryOptions<OrderListItem> options, int projectId, string term, string uid, int? orderTypeId)
        {
            var query = (await VisibleOrders(uid)).Where(o => o.ProjectId == projectId && !o.IsRemoved && (orderTypeId == null || o.OrderTypeId == orderTypeId));
            return Page(options, await Matching(query, term).Select(ToListItem).ToListAsync());
        }

        public async Task<List<OrderListItem>> SearchOrder(int orderTypeId, string term, bool allowEmptyTerm)
        {
            // A blank term gives an empty list unless allowEmptyTerm is set. This lookup applies
            // no project visibility filter.
            if (string.IsNullOrWhiteSpace(term) && !allowEmptyTerm)
                return new List<OrderListItem>();
            return await Matching(_context.Orders.Where(o => o.OrderTypeId == orderTypeId && !o.IsRemoved), term).Select(ToListItem).ToListAsync();
        }

        public async Task<IEnumerable<OrderListItem>> SearchOrderForLink(int orderId, OrderLinkType type, string term, string uid)
        {
            // Excludes the order itself and every order already linked to it by this link type, in
            // either direction.
            var query = (await VisibleOrders(uid)).Where(o => o.Id != orderId && !o.IsRemoved
                && !_context.OrderLinks.Any(l => l.Type == type && (l.FromId == orderId && l.ToId == o.Id || l.ToId == orderId && l.FromId == o.Id)));
            return await Matching(query, term).Select(ToListItem).ToListAsync();
        }

        public async Task<OrderInfo> ChangeStatus(int id, int status, string uid)
        {
            var order = await FindOrder(id, uid);
            // A status can change only along a configured transition from the current status, and
            // never to a draft status.
            var transition = await _context.OrderTransitions.Include(t => t.ToStatus)
                .FirstOrDefaultAsync(t => t.FromStatusId == order.StatusId && t.ToStatusId == status && !t.ToStatus.IsDraft)
                ?? throw new BusinesException("The status can't be changed to the requested one");
            var userId = await _context.Logons.Where(l => l.Login == uid).Select(l => l.PersonId).FirstAsync();
            // The history is written before the status is reassigned, because it reads the old
            // status name from order.Status.
            AddHistory(id, HistoryAction.StatusChanged, userId, "Status", order.Status.Name, transition.ToStatus.Name);
            order.Status = transition.ToStatus;
            order.Modified = DateTime.UtcNow;
            order.ModifiedById = userId;
            await _context.SaveChangesAsync();
            // The order is read again, so the returned status and type names are current.
            return await _context.Orders.Where(o => o.Id == id).Select(ToInfo).FirstAsync();
        }

        public async Task<bool> RemoveOrder(int id, int userId, bool files)
        {
            var order = await FindOrder(id, userId);
            // The order is marked Queued and any previous error is cleared. This is saved before
            // queuing, so the task and GetRemovingStatus both see the new state.
            order.RemovingStatus = RemovingStatus.Queued;
            order.RemovingError = null;
            await _context.SaveChangesAsync();
            // The order is removed later by the queued task. This method always returns true once
            // the task is queued.
            _taskQueue.QueueTask(new RemoveOrderTask(id, userId, files));
            return true;
        }

        public async Task<OrderJobStatus> GetRemovingStatus(int id)
        {
            // The order is looked up by id alone, with no access or removed filter.
            return await _context.Orders.Where(o => o.Id == id).Select(o => new OrderJobStatus { Status = o.RemovingStatus, Error = o.RemovingError }).FirstOrDefaultAsync()
                ?? throw new NotFoundEntityException("Order not found");
        }

        private static readonly Expression<Func<OrderLink, OrderRelationItem>> ToRelation = l => new OrderRelationItem
        {
            Id = l.Id,
            Type = l.Type,
            FromId = l.FromId,
            FromNumber = l.From.Number,
            ToId = l.ToId,
            ToNumber = l.To.Number
        };

        public async Task<IEnumerable<OrderRelationItem>> GetOrderLinks(int id)
        {
            // Returns the links on both sides of the order.
            return await _context.OrderLinks.Where(l => l.FromId == id || l.ToId == id).Select(ToRelation).ToListAsync();
        }

        private async Task<OrderLink> SaveLink(OrderLink link, int from, int to, OrderLinkType type, int userId, HistoryAction action)
        {
            // Enum.IsDefined rejects numbers that were cast to the enum but have no named value.
            if (!Enum.IsDefined(type))
                throw new BusinesException("Unknown link type");
            if (from == to)
                throw new BusinesException("An order can't be linked to itself");
            var fromOrder = await FindOrder(from, userId);
            var toOrder = await FindOrder(to, userId);
            // The duplicate check is symmetric, so A→B and B→A of the same type count as one link.
            // The link's own id is excluded, so an update may keep its ends.
            if (await _context.OrderLinks.AnyAsync(l => l.Id != link.Id && l.Type == type && (l.FromId == from && l.ToId == to || l.FromId == to && l.ToId == from)))
                throw new BusinesException("The orders are already linked");
            // A new link has id 0 and must be added. An existing one is already tracked from
            // FindAsync, so only its properties change.
            if (link.Id == 0)
                _context.OrderLinks.Add(link);
            link.From = fromOrder;
            link.To = toOrder;
            link.Type = type;
            // Each order records the number of the order it is linked to.
            AddHistory(from, action, userId, type.ToString(), null, toOrder.Number.ToString());
            AddHistory(to, action, userId, type.ToString(), null, fromOrder.Number.ToString());
            await _context.SaveChangesAsync();
            return link;
        }

        public async Task<OrderRelationItem> CreateLink(int from, int to, OrderLinkType type, int userId)
        {
            var link = await SaveLink(new OrderLink(), from, to, type, userId, HistoryAction.LinkCreated);
            // Read again through ToRelation, so the result includes both order numbers.
            return await _context.OrderLinks.Where(l => l.Id == link.Id).Select(ToRelation).FirstAsync();
        }

        public async Task<OrderRelationItem> UpdateLink(int linkId, int from, int to, OrderLinkType type, int userId)
        {
            var link = await _context.OrderLinks.FindAsync(linkId) ?? throw new NotFoundEntityException("Link not found");
            await SaveLink(link, from, to, type, userId, HistoryAction.LinkChanged);
            return await _context.OrderLinks.Where(l => l.Id == link.Id).Select(ToRelation).FirstAsync();
        }

        public async Task RemoveLink(int linkId, int userId)
        {
            // Both ends are loaded, because the history entries need their numbers.
            var link = await _context.OrderLinks.Include(l => l.From).Include(l => l.To).FirstOrDefaultAsync(l => l.Id == linkId)
                ?? throw new NotFoundEntityException("Link not found");
            // The other order's number is passed as the old value, since the link is removed.
            AddHistory(link.FromId, HistoryAction.LinkRemoved, userId, link.Type.ToString(), link.To.Number.ToString());
            AddHistory(link.ToId, HistoryAction.LinkRemoved, userId, link.Type.ToString(), link.From.Number.ToString());
            _context.OrderLinks.Remove(link);
            await _context.SaveChangesAsync();
        }

        private static readonly Expression<Func<OrderMessage, MessageDto>> ToMessage = m => new MessageDto
        {
            Id = m.Id,
            OrderId = m.OrderId,
            Type = m.Type,
            Text = m.Text,
            CreatedById = m.CreatedById,
            CreatedBy = m.CreatedBy.FullName,
            Created = m.Created,
            Modified = m.Modified
        };

        public async Task<IEnumerable<MessageDto>> GetMessages(int orderId, MessageType? type = null)
        {
            // Ascending id returns messages in the order they were created.
            return await _context.OrderMessages.Where(m => m.OrderId == orderId && (type == null || m.Type == type))
                .OrderBy(m => m.Id).Select(ToMessage).ToListAsync();
        }

        public async Task<MessageDto> CreateMessage(MessageDto message, int userId)
        {
            // Called only to check that the order exists and is visible to the user.
            await FindOrder(message.OrderId, userId);
            var entity = new OrderMessage { OrderId = message.OrderId, Type = message.Type, Text = message.Text, CreatedById = userId, Created = DateTime.UtcNow };
            _context.OrderMessages.Add(entity);
            AddHistory(message.OrderId, HistoryAction.MessageCreated, userId, message.Type.ToString(), null, message.Text);
            await _context.SaveChangesAsync();
            return await _context.OrderMessages.Where(m => m.Id == entity.Id).Select(ToMessage).FirstAsync();
        }

        private async Task<OrderMessage> FindMessage(int id, int userId, bool restricted)
        {
            var message = await _context.OrderMessages.FindAsync(id) ?? throw new NotFoundEntityException("Message not found");
            // In restricted mode, only the author may change or remove a message.
            if (restricted && message.CreatedById != userId)
                throw new ForbidenException("Access denied");
            return message;
        }

        public async Task<MessageDto> UpdateMessage(MessageDto message, int userId, bool restricted)
        {
            var entity = await FindMessage(message.Id, userId, restricted);
            // Recorded before the overwrite, so the old text is still available.
            AddHistory(entity.OrderId, HistoryAction.MessageChanged, userId, entity.Type.ToString(), entity.Text, message.Text);
            entity.Text = message.Text;
            entity.Modified = DateTime.UtcNow;
            await _context.SaveChangesAsync();
            return await _context.OrderMessages.Where(m => m.Id == entity.Id).Select(ToMessage).FirstAsync();
        }

        public async Task RemoveMessage(int messageId, int userId, bool restricted)
        {
            var entity = await FindMessage(messageId, userId, restricted);
            AddHistory(entity.OrderId, HistoryAction.MessageRemoved, userId, entity.Type.ToString(), entity.Text);
            _context.OrderMessages.Remove(entity);
            await _context.SaveChangesAsync();
        }

        private static ArtifactDto ToArtifact(OrderArtifact a)
        {
            return new ArtifactDto
            {
                Id = a.Id,
                OrderId = a.OrderId,
                Type = a.Type,
                Name = a.Name,
                Description = a.Description,
                Url = a.Url,
                FileName = a.FileName,
                CreatedById = a.CreatedById,
                Created = a.Created
            };
        }

        /// <summary>
        /// The access check runs now, but the returned query runs only when the caller enumerates
        /// it, and that must happen while this context is alive.
        /// </summary>
        public async Task<IQueryable<ArtifactListItem>> GetOrderArtifacts(int orderId, string uid)
        {
            await FindOrder(orderId, uid);
            return _context.OrderArtifacts.Where(a => a.OrderId == orderId).Select(a => new ArtifactListItem
            {
                Id = a.Id,
                Type = a.Type,
                Name = a.Name,
                Description = a.Description,
                Url = a.Url,
                FileName = a.FileName,
                CreatedBy = a.CreatedBy.FullName,
                Created = a.Created
            });
        }

        public async Task<ArtifactDto> CreateArtifact(int orderId, ArtifactDto dto, FileStreamData fileData, int userId, CancellationToken cancellationToken)
        {
            var order = await FindOrder(orderId, userId);
            var artifact = new OrderArtifact
            {
                OrderId = orderId,
                Type = dto.Type,
                Name = dto.Name,
                Description = dto.Description,
                CreatedById = userId,
                Created = DateTime.UtcNow
            };
            // Any type other than Link is treated as a file and needs content.
            if (dto.Type == ArtifactType.Link)
            {
                artifact.Url = string.IsNullOrWhiteSpace(dto.Url) ? throw new BusinesException("The link is empty") : dto.Url;
            }
            else
            {
                if (fileData?.FileContent == null)
                    throw new BusinesException("No file");
                // Surrounding quotes and any directory part are removed, so "dir/a.txt" in quotes
                // becomes a.txt.
                artifact.FileName = System.IO.Path.GetFileName(fileData.FileName?.Trim('"'));
                artifact.ContentType = fileData.ContentType;
                // The file is written before the artifact row is added and saved.
                await ArtifactFiles.SaveAsync(_context, order, artifact, fileData.FileContent, cancellationToken);
            }
            // When no name is given, the file name or the URL is used.
            artifact.Name ??= artifact.FileName ?? artifact.Url;
            _context.OrderArtifacts.Add(artifact);
            AddHistory(orderId, HistoryAction.ArtifactCreated, userId, artifact.Name, null, artifact.Url ?? artifact.FileName);
            await _context.SaveChangesAsync(cancellationToken);
            return ToArtifact(artifact);
        }

        private async Task<OrderArtifact> FindArtifact(int id)
        {
            return await _context.OrderArtifacts.FindAsync(id) ?? throw new NotFoundEntityException("Artifact not found");
        }

        public async Task<ArtifactDto> UpdateArtifact(int artifactId, ArtifactDto dto, int userId, bool restricted)
        {
            var artifact = await FindArtifact(artifactId);
            if (restricted && artifact.CreatedById != userId)
                throw new ForbidenException("Access denied");
            // The history's new value is the URL for links only; for file artifacts it is null.
            AddHistory(artifact.OrderId, HistoryAction.ArtifactChanged, userId, dto.Name, artifact.Name, artifact.Type == ArtifactType.Link ? dto.Url : null);
            artifact.Name = dto.Name;
            artifact.Description = dto.Description;
            if (artifact.Type == ArtifactType.Link)
                artifact.Url = dto.Url;
            await _context.SaveChangesAsync();
            return ToArtifact(artifact);
        }

        public async Task DeleteArtifact(int artifactId, int userId)
        {
            var artifact = await FindArtifact(artifactId);
            // Stored content exists only for Repo artifacts, so only they delete a file, and they
            // do so before the row is removed.
            if (artifact.Type == ArtifactType.Repo)
                await ArtifactFiles.DeleteAsync(_context, artifact);
            AddHistory(artifact.OrderId, HistoryAction.ArtifactRemoved, userId, artifact.Name);
            _context.OrderArtifacts.Remove(artifact);
            await _context.SaveChangesAsync();
        }

        public async Task<FileDataDto> DownloadArtifact(int artifactId)
        {
            var artifact = await FindArtifact(artifactId);
            if (artifact.Type != ArtifactType.Repo)
                throw new BusinesException("The artifact is a link");
            // A missing content type falls back to application/octet-stream.
            return new FileDataDto { Data = await ArtifactFiles.ReadAsync(_context, artifact), ContentType = artifact.ContentType ?? "application/octet-stream", FileName = artifact.FileName };
        }

        public async Task<int[]> FindArtifactsByName(int orderId, string name)
        {
            var lower = name?.ToLower();
            // The name must match exactly, ignoring case; a null name matches nothing.
            return await _context.OrderArtifacts.Where(a => a.OrderId == orderId && a.Name.ToLower() == lower).Select(a => a.Id).ToArrayAsync();
        }

        public async Task<int> GetOrderLastNumberAsync(int projectId)
        {
            // Removed orders count, and an empty project gives 0.
            return await _context.Orders.Where(o => o.ProjectId == projectId).MaxAsync(o => (int?)o.Number) ?? 0;
        }

        public async Task<int> GetPackageLastNumberAsync(int projectId)
        {
            return await _context.Packages.Where(p => p.ProjectId == projectId).MaxAsync(p => (int?)p.Number) ?? 0;
        }

        private async Task<IQueryable<TabOrder>> ScopedOrders(int? projectId, int? organizationId, string uid)
        {
            // Only non-removed orders visible to the uid, optionally within one organization, are
            // included.
            var query = (await VisibleOrders(uid, organizationId)).Where(o => !o.IsRemoved);
            return projectId.HasValue ? query.Where(o => o.ProjectId == projectId) : query;
        }

        public async Task<List<string>> GetOrderStatusesAsync(int? projectId, int? organizationId, string uid)
        {
            // Distinct names, sorted.
            return await (await ScopedOrders(projectId, organizationId, uid)).Select(o => o.Status.Name).Distinct().OrderBy(n => n).ToListAsync();
        }

        public async Task<List<string>> GetOrderTypesAsync(int? projectId, int? organizationId, string uid)
        {
            return await (await ScopedOrders(projectId, organizationId, uid)).Select(o => o.OrderType.Name).Distinct().OrderBy(n => n).ToListAsync();
        }

        private async Task<List<JToken>> AttributeValues(int? projectId, int? organizationId, string uid, string attributeName)
        {
            var orders = await ScopedOrders(projectId, organizationId, uid);
            // Distinct stored JSON strings are read for this attribute name across the scoped
            // orders, then parsed.
            var values = await _context.OrderAttributeValues.Where(v => v.Attribute.Name == attributeName && orders.Any(o => o.Id == v.OrderId))
                .Select(v => v.Value).Distinct().ToListAsync();
            return values.Select(JToken.Parse).ToList();
        }

        private static List<string> Texts(IEnumerable<string> values)
        {
            // Null and empty texts are dropped, and duplicates that appear only after conversion,
            // such as stored "5" and 5, merge into one entry.
            return values.Where(v => !string.IsNullOrEmpty(v)).Distinct().OrderBy(v => v).ToList();
        }

        public async Task<List<string>> GetPackagingTechnologiesAsync(int? projectId, int? organizationId, string uid)
        {
            return Texts((await AttributeValues(projectId, organizationId, uid, "PackagingTechnology")).Select(ToText));
        }

        public async Task<List<string>> GetComplexitiesAsync(int? projectId, int? organizationId, string uid)
        {
            return Texts((await AttributeValues(projectId, organizationId, uid, "Complexity")).Select(ToText));
        }

        public async Task<List<string>> GetPriorities(int? projectId, int? organizationId, string uid)
        {
            return Texts((await AttributeValues(projectId, organizationId, uid, "Priority")).Select(ToText));
        }

        /// <summary>
        /// A user attribute holds the user's id; the list gives their names.
        /// </summary>
        public async Task<List<string>> GetUserAttributeValuesAsync(int? projectId, int? organizationId, string uid, string attributeName)
        {
            var values = await AttributeValues(projectId, organizationId, uid, attributeName);
            // Integer values are read as person ids. Ids with no matching person produce no name
            // and are dropped, while non-integer values are kept as text. For example, [3,
            // "external"] gives the full name of person 3 and "external".
            var ids = values.Where(v => v.Type == JTokenType.Integer).Select(v => (int)v).ToList();
            var names = await _context.Persons.Where(p => ids.Contains(p.Id)).Select(p => p.FullName).ToListAsync();
            return Texts(names.Concat(values.Where(v => v.Type != JTokenType.Integer).Select(ToText)));
        }
    }
}
