/*
 * Keeps project business rules and rule templates, matches orders against a rule's conditions, and
 * runs the rule's actions through BusinessRuleActionRunner, recording every run. Conditions and
 * actions are stored as JSON text, read with Read and written with JsonConvert. Matching loads the
 * candidate orders with status and attribute values and then tests all conditions in memory, which
 * must all pass. Lookup methods list the attributes, values, statuses, order types and users a
 * rule or bulk edit can refer to. Templates carry rules between projects by replacing order type
 * ids with names, and names with the target project's ids when applied.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.BusinessRules;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.BusinessRules.Templates;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.BusinessRules;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.BusinessRules.Conditions;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Order;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.Common;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;

namespace Tordadex.VALVINEX.ApplicationMonitor.Services.Services
{
    public class BusinessRuleService : IBusinessRuleService
    {
        private readonly AppDbContext _context;
        private readonly BusinessRuleActionRunner _runner;
        private readonly ISlaTrackerService _slaTrackerService;

        public BusinessRuleService(AppDbContext context, BusinessRuleActionRunner runner, ISlaTrackerService slaTrackerService)
        {
            _context = context;
            _runner = runner;
            _slaTrackerService = slaTrackerService;
        }

        /// <summary>
        /// The cast to DateTime? makes Max return null for a rule that has never run, instead of
        /// failing on no rows.
        /// </summary>
        private static readonly Expression<Func<BusinessRule, BusinessRuleListItemDto>> ToListItem = r => new BusinessRuleListItemDto
        {
            Id = r.Id,
            Name = r.Name,
            Description = r.Description,
            IsDisabled = r.IsDisabled,
            Modified = r.Modified,
            ModifiedBy = r.ModifiedBy.FullName,
            LastRun = r.Runs.Max(x => (DateTime?)x.Date)
        };

        /// <summary>
        /// Also used for template rules, which are loaded without ModifiedBy, so the modifier name
        /// is null in that case.
        /// </summary>
        private static BusinessRuleDetailedDto ToDetailed(BusinessRule r)
        {
            return new BusinessRuleDetailedDto
            {
                Id = r.Id,
                ProjectId = r.ProjectId,
                Name = r.Name,
                Description = r.Description,
                IsDisabled = r.IsDisabled,
                Modified = r.Modified,
                ModifiedBy = r.ModifiedBy?.FullName,
                Conditions = Read<BusinessRuleConditionDto>(r.Conditions),
                Actions = Read<BusinessRuleActionDto>(r.Actions)
            };
        }

        private static List<T> Read<T>(string json)
        {
            // A null column and a stored JSON null both give an empty list.
            return JsonConvert.DeserializeObject<List<T>>(json ?? "[]") ?? new List<T>();
        }

        /// <summary>
        /// The text of an attribute value as stored (JSON): a string as it is, anything else as JSON.
        /// </summary>
        public static string ToText(string json)
        {
            // A string token gives its content without quotes, JSON null gives null, and numbers,
            // booleans, arrays and objects give compact JSON. For example, "\"abc\"" gives abc and
            // "true" gives true. Date parsing is off, so a date-like string comes back exactly as
            // stored. Text that is not valid JSON throws.
            if (json == null)
                return null;
            using var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
            var token = JToken.ReadFrom(reader);
            return token.Type == JTokenType.Null ? null : token.Type == JTokenType.String ? (string)token : token.ToString(Formatting.None);
        }

        private async Task<BusinessRule> FindRule(int id, bool enabled = false)
        {
            // Only rules with a project are found, so rules held by templates are reported as not
            // found. Passing enabled turns a disabled rule into a business error; the run paths do
            // this, while reads and edits do not.
            var rule = await _context.BusinessRules.Include(r => r.ModifiedBy).FirstOrDefaultAsync(r => r.Id == id && r.ProjectId != null)
                ?? throw new NotFoundEntityException("Business rule not found");
            if (enabled && rule.IsDisabled)
                throw new BusinesException("The business rule is disabled");
            return rule;
        }

        public async Task<IEnumerable<BusinessRuleListItemDto>> GetProjectBusinessRulesAsync(int projectId, string login)
        {
            // Disabled rules are listed too.
            return await _context.BusinessRules.Where(r => r.ProjectId == projectId).OrderBy(r => r.Name).Select(ToListItem).ToListAsync();
        }

        public async Task<BusinessRuleDetailedDto> CreateBusinessRuleAsync(int projectId, BusinessRuleDetailedDto rule, string login, CancellationToken cancellationToken)
        {
            // An unknown login leaves the modifier null.
            var userId = await _context.Logons.Where(l => l.Login == login).Select(l => (int?)l.PersonId).FirstOrDefaultAsync(cancellationToken);
            var entity = new BusinessRule { ProjectId = projectId, IsDisabled = rule.IsDisabled };
            // The new entity is added before SaveAsync, so its SaveChanges inserts it.
            _context.BusinessRules.Add(entity);
            return await SaveAsync(entity, rule, userId, cancellationToken);
        }

        public async Task<BusinessRuleDetailedDto> UpdateBusinessRuleAsync(int businessRuleId, BusinessRuleDetailedDto rule, int userId, CancellationToken cancellationToken)
        {
            return await SaveAsync(await FindRule(businessRuleId), rule, userId, cancellationToken);
        }

        /// <summary>
        /// Shared by create and update. It rejects a blank name or a name used by another rule of
        /// the same project, writes the fields and JSON, saves, and reloads the result so the
        /// modifier name and LastRun are filled.
        /// </summary>
        private async Task<BusinessRuleDetailedDto> SaveAsync(BusinessRule entity, BusinessRuleDetailedDto rule, int? userId, CancellationToken cancellationToken)
        {
            if (string.IsNullOrWhiteSpace(rule.Name))
                throw new BusinesException("The name is empty");
            if (await _context.BusinessRules.AnyAsync(r => r.ProjectId == entity.ProjectId && r.Id != entity.Id && r.Name == rule.Name, cancellationToken))
                throw new BusinesException($"The project already has a business rule named {rule.Name}");
            entity.Name = rule.Name;
            entity.Description = rule.Description;
            entity.Conditions = JsonConvert.SerializeObject(rule.Conditions ?? new List<BusinessRuleConditionDto>());
            entity.Actions = JsonConvert.SerializeObject(rule.Actions ?? new List<BusinessRuleActionDto>());
            entity.Modified = DateTime.UtcNow;
            entity.ModifiedById = userId;
            await _context.SaveChangesAsync(cancellationToken);
            return await LoadBusinessRuleDetailedDtoAsync(entity.Id, cancellationToken);
        }

        public async Task<BusinessRuleDetailedDto> LoadBusinessRuleDetailedDtoAsync(int businessRuleId, CancellationToken cancellationToken)
        {
            var rule = ToDetailed(await FindRule(businessRuleId));
            // LastRun is queried separately because ToDetailed reads only the entity; it stays
            // null when the rule has never run.
            rule.LastRun = await _context.BusinessRuleRuns.Where(r => r.BusinessRuleId == businessRuleId).MaxAsync(r => (DateTime?)r.Date, cancellationToken);
            return rule;
        }

        public async Task DisableBusinessRuleAsync(int businessRuleId, bool disable, int userId)
        {
            var rule = await FindRule(businessRuleId);
            // The modifier and the modification time are updated even when the flag already has
            // the requested value.
            rule.IsDisabled = disable;
            rule.Modified = DateTime.UtcNow;
            rule.ModifiedById = userId;
            await _context.SaveChangesAsync();
        }

        public async Task DeleteBusinessRuleAsync(int businessRuleId)
        {
            _context.BusinessRules.Remove(await FindRule(businessRuleId));
            await _context.SaveChangesAsync();
        }

        public async Task<ListItem> FindBusinessRuleAsync(int projectId, string name)
        {
            // Returns null when no rule in the project has exactly that name.
            return await _context.BusinessRules.Where(r => r.ProjectId == projectId && r.Name == name).Select(r => new ListItem(r.Id, r.Name)).FirstOrDefaultAsync();
        }

        #region Matching and running

        /// <summary>
        /// Restricts the given query to the rule's project and to orders that are not removed,
        /// loads them ordered by Number with status and attribute values, and filters them one by
        /// one in memory. An empty condition list matches every candidate.
        /// </summary>
        private async Task<List<TabOrder>> MatchingOrdersAsync(BusinessRule rule, IQueryable<TabOrder> orders, CancellationToken cancellationToken)
        {
            var conditions = Read<BusinessRuleConditionDto>(rule.Conditions);
            var candidates = await orders.Where(o => o.ProjectId == rule.ProjectId && !o.IsRemoved).Include(o => o.Status)
                .Include(o => o.Values).ThenInclude(v => v.Attribute).OrderBy(o => o.Number).ToListAsync(cancellationToken);
            var matching = new List<TabOrder>();
            foreach (var order in candidates)
                if (await MatchesAsync(order, conditions, cancellationToken))
                    matching.Add(order);
            return matching;
        }

        /// <summary>
        /// Conditions are combined with AND: the first failing one returns false, so later
        /// conditions and their SLA lookups are skipped. Each condition is reduced to a single text
        /// value before Test.
        /// </summary>
        private async Task<bool> MatchesAsync(TabOrder order, List<BusinessRuleConditionDto> conditions, CancellationToken cancellationToken)
        {
            foreach (var condition in conditions)
            {
                var value = condition.Type switch
                {
                    BusinessRuleConditionType.OrderType => order.OrderTypeId.ToString(),
                    BusinessRuleConditionType.Status => order.Status.Name,
                    BusinessRuleConditionType.Attribute => ToText(order.Values.FirstOrDefault(v => v.Attribute.Name == condition.Attribute)?.Value),
                    BusinessRuleConditionType.SlaState => (await _slaTrackerService.GetOrderSlaStatus(order.Id, cancellationToken, false)).State is SlaState state
                        ? ((int)state + SlaConditionConst.SlaStatePrefix).ToString() : null,
                    _ => throw new BusinesException($"Unknown condition {condition.Type}")
                };
                if (!Test(condition, value))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Equals passes when any listed value is the same, and NotEquals when none is. Contains is
        /// a case-insensitive substring test against any listed value, never passes for a null
        /// value, and a null entry matches any non-null value. IsEmpty and IsNotEmpty ignore the
        /// list. Any other operator compares with the first listed value, reading everything but
        /// GreaterThan as less-than, and fails when the two are not both numbers or both dates. For
        /// example, GreaterThan with value "10" and Values ["9"] passes as numbers, though the text
        /// "10" sorts before "9".
        /// </summary>
        private static bool Test(BusinessRuleConditionDto condition, string value)
        {
            var values = condition.Values ?? new List<string>();
            switch (condition.Operator)
            {
                case ConditionOperator.Equals:
                    return values.Any(v => Same(v, value));
                case ConditionOperator.NotEquals:
                    return !values.Any(v => Same(v, value));
                case ConditionOperator.Contains:
                    return value != null && values.Any(v => value.Contains(v ?? "", StringComparison.OrdinalIgnoreCase));
                case ConditionOperator.IsEmpty:
                    return string.IsNullOrEmpty(value);
                case ConditionOperator.IsNotEmpty:
                    return !string.IsNullOrEmpty(value);
                default:
                    var compared = Compare(value, values.FirstOrDefault());
                    return compared.HasValue && (condition.Operator == ConditionOperator.GreaterThan ? compared > 0 : compared < 0);
            }
        }

        private static bool Same(string a, string b)
        {
            // For example, "OPEN" is the same as "open" by text, and "5" is the same as "5.00" as
            // numbers.
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase) || Compare(a, b) == 0;
        }

        private static int? Compare(string a, string b)
        {
            // Numbers are tried first, in the invariant culture with thousands separators allowed,
            // so "1,000" equals "1000"; dates are tried after that. A null result means the two
            // are not both readable as the same kind.
            if (decimal.TryParse(a, NumberStyles.Number, CultureInfo.InvariantCulture, out var x) && decimal.TryParse(b, NumberStyles.Number, CultureInfo.InvariantCulture, out var y))
                return x.CompareTo(y);
            if (DateTime.TryParse(a, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) && DateTime.TryParse(b, CultureInfo.InvariantCulture, DateTimeStyles.None, out var e))
                return d.CompareTo(e);
            return null;
        }

        public async Task<List<int>> GetBusinessRuleSuitableOrdersAsync(int businessRuleId, int userId, CancellationToken cancellationToken)
        {
            // Only lists the ids that would match; a disabled rule is allowed here, unlike in the
            // execute methods.
            return (await MatchingOrdersAsync(await FindRule(businessRuleId), _context.Orders, cancellationToken)).Select(o => o.Id).ToList();
        }

        public async Task<List<OrderRuleExecutionResultDto>> ExecuteBusinessRuleAsync(int businessRuleId, int userId, CancellationToken cancellationToken)
        {
            var rule = await FindRule(businessRuleId, true);
            return await RunAsync(rule, await MatchingOrdersAsync(rule, _context.Orders, cancellationToken), userId, cancellationToken);
        }

        public async Task<OrderRuleExecutionResultType> ExecuteBusinessRuleByOrderIdAsync(int businessRuleId, int userId, int orderId, CancellationToken cancellationToken)
        {
            var rule = await FindRule(businessRuleId, true);
            // The order must exist and not be removed. Matching then runs on that order alone, so
            // an order the conditions reject gives NotMatched; otherwise the runner's result for
            // it is returned. A run record is stored even when nothing matched.
            if (!await _context.Orders.AnyAsync(o => o.Id == orderId && !o.IsRemoved, cancellationToken))
                throw new NotFoundEntityException("Order not found");
            var results = await RunAsync(rule, await MatchingOrdersAsync(rule, _context.Orders.Where(o => o.Id == orderId), cancellationToken), userId, cancellationToken);
            return results.Count == 0 ? OrderRuleExecutionResultType.NotMatched : results[0].Result;
        }

        private async Task<List<OrderRuleExecutionResultDto>> RunAsync(BusinessRule rule, List<TabOrder> orders, int userId, CancellationToken cancellationToken)
        {
            // After the actions, one run record is stored with a new 32-hex-digit id and one line
            // per order with its result and message. The save ignores the caller's token, so a
            // cancellation arriving after the actions does not drop the record of changes already
            // made.
            var results = await _runner.RunAsync<OrderRuleExecutionResultDto>(orders, Read<BusinessRuleActionDto>(rule.Actions), userId, rule.Name, cancellationToken);
            _context.BusinessRuleRuns.Add(new BusinessRuleRun
            {
                RunId = Guid.NewGuid().ToString("N"),
                BusinessRuleId = rule.Id,
                Date = DateTime.UtcNow,
                UserId = userId,
                Orders = results.Select(r => new BusinessRuleRunOrder { OrderId = r.OrderId, Number = r.Number, Result = r.Result, Message = r.Message }).ToList()
            });
            await _context.SaveChangesAsync(CancellationToken.None);
            return results;
        }

        public async Task<BusinessRuleRunHistoryDto> GetBusinessRuleHistoryAsync(int ruleId, DateTime? fromDate, DateTime? toDate)
        {
            // The rule is fetched first so that an unknown rule is reported as not found rather
            // than returning an empty history. Both date bounds are optional and inclusive, and
            // runs come newest first by id.
            var rule = await FindRule(ruleId);
            var runs = await _context.BusinessRuleRuns.Where(r => r.BusinessRuleId == ruleId && (fromDate == null || r.Date >= fromDate) && (toDate == null || r.Date <= toDate))
                .OrderByDescending(r => r.Id).Select(r => new BusinessRuleRunItem
                {
                    RunId = r.RunId,
                    Date = r.Date,
                    User = r.User.FullName,
                    OrdersCount = r.Orders.Count,
                    FailedCount = r.Orders.Count(o => o.Result == OrderRuleExecutionResultType.Failed)
                }).ToListAsync();
            return new BusinessRuleRunHistoryDto { RuleId = rule.Id, Name = rule.Name, Runs = runs };
        }

        public async Task<IEnumerable<OrderRunHistoryItem>> GetAffectedOrdersAsync(string runId)
        {
            // An unknown run id is reported as not found; the run's orders are returned sorted by
            // number.
            var run = await _context.BusinessRuleRuns.Include(r => r.Orders).FirstOrDefaultAsync(r => r.RunId == runId)
                ?? throw new NotFoundEntityException("Business rule run not found");
            return run.Orders.OrderBy(o => o.Number).Select(o => new OrderRunHistoryItem { OrderId = o.OrderId, Number = o.Number, Result = o.Result, Message = o.Message }).ToList();
        }

        #endregion

        #region What rules act on

        private IQueryable<int> ProjectTemplates(int projectId)
        {
            // Object template ids of the project's non-removed order types that have one.
            return _context.OrderTypes.Where(t => t.ProjectId == projectId && !t.IsRemoved && t.ObjTemplateId != null).Select(t => t.ObjTemplateId.Value);
        }

        private IQueryable<int> OrderTemplates(int[] orderIds)
        {
            // Removed orders and order types are not excluded here.
            return _context.Orders.Where(o => orderIds.Contains(o.Id) && o.OrderType.ObjTemplateId != null).Select(o => o.OrderType.ObjTemplateId.Value).Distinct();
        }

        /// <summary>
        /// With shared, only the attributes that every one of the object templates has.
        /// </summary>
        private async Task<List<AttributeDto>> AttributesAsync(IQueryable<int> templates, bool shared)
        {
            var templateIds = await templates.Distinct().ToListAsync();
            var attributes = await _context.AttTemplates.Where(a => templateIds.Contains(a.ObjTemplateId)).ToListAsync();
            // Attributes are grouped by name and type, so one name with two types is listed twice.
            // With shared, a group is kept only when it covers every template; for example, with
            // templates 1 and 2, an attribute found only in 1 is dropped. DisplayName comes from
            // the first template in the group and falls back to the name.
            return attributes.GroupBy(a => (a.Name, a.Type)).Where(g => !shared || g.Select(a => a.ObjTemplateId).Distinct().Count() == templateIds.Count)
                .Select(g => new AttributeDto { Name = g.Key.Name, DisplayName = g.First().DisplayName ?? g.Key.Name, Type = g.Key.Type }).OrderBy(a => a.Name).ToList();
        }

        /// <summary>
        /// Values the orders hold, with those a list attribute's dictionary or a boolean offers; a held value that is
        /// not offered (any more) is marked removed. A user attribute's values are the users.
        /// </summary>
        private async Task<List<StringItemWithRemoved>> AttributeValuesAsync(IQueryable<TabOrder> orders, IQueryable<int> templates, string attributeName, AttributeType type)
        {
            // Held values are the distinct stored values of any attribute with this name among the
            // given orders, turned into text, with empties removed.
            var held = (await _context.OrderAttributeValues.Where(v => v.Attribute.Name == attributeName && orders.Any(o => o.Id == v.OrderId))
                .Select(v => v.Value).Distinct().ToListAsync()).Select(ToText).Where(v => !string.IsNullOrEmpty(v)).Distinct().ToList();
            if (type == AttributeType.User)
            {
                // For user attributes, the members of the orders' projects are offered. Any held
                // person id outside them is added from Persons and marked removed, since it is no
                // longer offered. Text that is not a number becomes 0 before that lookup.
                var users = await UsersAsync(await orders.Select(o => o.ProjectId).Distinct().ToListAsync(), false);
                var ids = held.Select(v => int.TryParse(v, out var id) ? id : 0).Except(users.Select(u => u.Id)).ToList();
                users.AddRange(await _context.Persons.Where(p => ids.Contains(p.Id)).Select(p => new ListItemWithRemoved { Id = p.Id, Name = p.FullName, IsRemoved = true }).ToListAsync());
                return users.Select(u => new StringItemWithRemoved { Id = u.Id.ToString(), Name = u.Name, IsRemoved = u.IsRemoved }).OrderBy(u => u.Name).ToList();
            }

            // Booleans offer "true" and "false", and other non-list types offer exactly what is
            // held, so nothing of theirs is marked removed. List attributes offer the values of
            // every dictionary named by a matching template's Domain, in DisplayOrder with
            // duplicates dropped. For example, offered [A, B] and held [B, C] give A, B and C
            // marked removed.
            var offered = type == AttributeType.Boolean ? new List<string> { "true", "false" } : held;
            if (type == AttributeType.List)
            {
                var domains = _context.AttTemplates.Where(a => templates.Contains(a.ObjTemplateId) && a.Name == attributeName && a.Type == AttributeType.List).Select(a => a.Domain);
                offered = (await _context.DataDictionaries.Where(d => domains.Contains(d.Name)).SelectMany(d => d.Values).OrderBy(v => v.DisplayOrder).Select(v => v.Value).ToListAsync()).Distinct().ToList();
            }
            return offered.Select(v => new StringItemWithRemoved { Id = v, Name = v })
                .Concat(held.Except(offered).Select(v => new StringItemWithRemoved { Id = v, Name = v, IsRemoved = true })).ToList();
        }

        /// <summary>
        /// Members of the projects; with shared, only those of every one of them. Removed users are marked.
        /// </summary>
        private async Task<List<ListItemWithRemoved>> UsersAsync(List<int> projectIds, bool shared)
        {
            var members = await _context.ProjectMembers.Where(m => projectIds.Contains(m.ProjectId))
                .Select(m => new { m.ProjectId, m.Person.Id, m.Person.FullName, m.Person.IsRemoved }).ToListAsync();
            // With shared, a person is kept only when their membership rows number as many as the
            // projects; for example, for projects 1 and 2, a member of 1 alone is dropped. The
            // name and removed flag come from the first row.
            return members.GroupBy(m => m.Id).Where(g => !shared || g.Count() == projectIds.Count)
                .Select(g => new ListItemWithRemoved { Id = g.Key, Name = g.First().FullName, IsRemoved = g.First().IsRemoved }).OrderBy(u => u.Name).ToList();
        }

        public async Task<List<AttributeDto>> GetOrderAttributesAsync(int projectId)
        {
            return await AttributesAsync(ProjectTemplates(projectId), false);
        }

        public async Task<List<AttributeDto>> GetOrdersAttributesAsync(int[] orderIds)
        {
            return await AttributesAsync(OrderTemplates(orderIds), true);
        }

        public async Task<List<StringItemWithRemoved>> GetOrderAttributeValuesAsync(int projectId, string attributeName, int attributeType)
        {
            // Values come from the project's orders that are not removed.
            return await AttributeValuesAsync(_context.Orders.Where(o => o.ProjectId == projectId && !o.IsRemoved), ProjectTemplates(projectId), attributeName, (AttributeType)attributeType);
        }

        public async Task<List<StringItemWithRemoved>> GetOrdersAttributeValuesAsync(int[] orderIds, string attributeName, int attributeType)
        {
            // Values come from the given orders whether removed or not.
            return await AttributeValuesAsync(_context.Orders.Where(o => orderIds.Contains(o.Id)), OrderTemplates(orderIds), attributeName, (AttributeType)attributeType);
        }

        /// <summary>
        /// Status names of the project's applied workflows; a name that only removed order types have is marked.
        /// </summary>
        public async Task<List<StringItemWithRemoved>> GetOrderStatusesAsync(int projectId)
        {
            var statuses = await _context.OrderStatuses.Where(s => !s.IsDraft && s.OrderType.ProjectId == projectId).Select(s => new { s.Name, s.OrderType.IsRemoved }).ToListAsync();
            // A name used by both a removed and a live order type is not marked removed.
            return statuses.GroupBy(s => s.Name).Select(g => new StringItemWithRemoved { Id = g.Key, Name = g.Key, IsRemoved = g.All(s => s.IsRemoved) }).OrderBy(s => s.Name).ToList();
        }

        /// <summary>
        /// Names of the statuses every one of the orders can move to from its own.
        /// </summary>
        public async Task<List<StringItemWithRemoved>> GetOrdersStatusesAsync(int[] orderIds)
        {
            // Collects the distinct current statuses, then keeps a target name only when
            // transitions to a status of that name start from every one of them. For example,
            // orders in statuses 4 and 5 get "Done" only if both 4 and 5 lead to a status named
            // "Done". Draft targets are left out.
            var current = await _context.Orders.Where(o => orderIds.Contains(o.Id)).Select(o => o.StatusId).Distinct().ToListAsync();
            var transitions = await _context.OrderTransitions.Where(t => current.Contains(t.FromStatusId) && !t.ToStatus.IsDraft).Select(t => new { t.FromStatusId, t.ToStatus.Name }).ToListAsync();
            return transitions.GroupBy(t => t.Name).Where(g => g.Select(t => t.FromStatusId).Distinct().Count() == current.Count)
                .Select(g => new StringItemWithRemoved { Id = g.Key, Name = g.Key }).OrderBy(s => s.Name).ToList();
        }

        public async Task<List<ListItemWithRemoved>> GetOrderTypesAsync(int projectId)
        {
            // Removed order types are listed too and carry the removed mark.
            return await _context.OrderTypes.Where(t => t.ProjectId == projectId).OrderBy(t => t.Name)
                .Select(t => new ListItemWithRemoved { Id = t.Id, Name = t.Name, IsRemoved = t.IsRemoved }).ToListAsync();
        }

        public async Task<List<ListItemWithRemoved>> GetUsersAsync(int projectId)
        {
            return await UsersAsync(new List<int> { projectId }, false);
        }

        public async Task<List<ListItemWithRemoved>> GetOrdersUsersAsync(int[] orderIds)
        {
            // Only users who are members of every project among the orders are returned.
            return await UsersAsync(await _context.Orders.Where(o => orderIds.Contains(o.Id)).Select(o => o.ProjectId).Distinct().ToListAsync(), true);
        }

        #endregion

        #region Templates

        /// <summary>
        /// The conditions with each order type value passed through map (ids to names and back).
        /// </summary>
        private static List<BusinessRuleConditionDto> MapOrderTypes(string conditions, Func<string, string> map)
        {
            var list = Read<BusinessRuleConditionDto>(conditions);
            // Only OrderType conditions are mapped; a null Values list becomes an empty one.
            foreach (var condition in list.Where(c => c.Type == BusinessRuleConditionType.OrderType))
                condition.Values = (condition.Values ?? new List<string>()).Select(map).ToList();
            return list;
        }

        public async Task<IEnumerable<ListItem>> GetTemplateListAsync()
        {
            return await _context.BusinessRuleTemplates.OrderBy(t => t.Name).Select(t => new ListItem(t.Id, t.Name)).ToListAsync();
        }

        public async Task CreateTemplateAsync(CreateBusinessRuleTemplateDto dto)
        {
            // The name must be non-blank and unused by any template. Every requested id must be a
            // project rule, or nothing is created.
            if (string.IsNullOrWhiteSpace(dto.Name))
                throw new BusinesException("The name is empty");
            if (await _context.BusinessRuleTemplates.AnyAsync(t => t.Name == dto.Name))
                throw new BusinesException($"A business rule template named {dto.Name} already exists");
            var ids = (dto.BusinessRuleIds ?? Array.Empty<int>()).Distinct().ToList();
            var rules = await _context.BusinessRules.Where(r => ids.Contains(r.Id) && r.ProjectId != null).ToListAsync();
            if (rules.Count != ids.Count)
                throw new NotFoundEntityException("Business rule not found");
            var projects = rules.Select(r => r.ProjectId.Value).Distinct().ToList();
            // Covers every type of the rules' projects, removed ones included, keyed by id text.
            // An id not in this map is kept as it is.
            var types = await _context.OrderTypes.Where(t => projects.Contains(t.ProjectId)).ToDictionaryAsync(t => t.Id.ToString(), t => t.Name);
            _context.BusinessRuleTemplates.Add(new BusinessRuleTemplate
            {
                Name = dto.Name,
                Description = dto.Description,
                Rules = rules.Select(r => new BusinessRule
                {
                    Name = r.Name,
                    Description = r.Description,
                    IsDisabled = r.IsDisabled,
                    Actions = r.Actions,
                    Conditions = JsonConvert.SerializeObject(MapOrderTypes(r.Conditions, v => types.TryGetValue(v, out var name) ? name : v))
                }).ToList()
            });
            await _context.SaveChangesAsync();
        }

        public async Task<BusinessRuleTemplateDto> GetTemplateAsync(int templateId)
        {
            var template = await _context.BusinessRuleTemplates.Include(t => t.Rules).FirstOrDefaultAsync(t => t.Id == templateId)
                ?? throw new NotFoundEntityException("Business rule template not found");
            return new BusinessRuleTemplateDto { Id = template.Id, Name = template.Name, Description = template.Description, Rules = template.Rules.OrderBy(r => r.Name).Select(ToDetailed).ToList() };
        }

        public async Task RemoveTemplateAsync(int templateId)
        {
            _context.BusinessRuleTemplates.Remove(await _context.BusinessRuleTemplates.FindAsync(templateId) ?? throw new NotFoundEntityException("Business rule template not found"));
            await _context.SaveChangesAsync();
        }

        public async Task<ApplyBusinessRulesTemplateResult> ApplyBusinessRulesFromTemplateAsync(int projectId, int[] businessRuleTemplateIds)
        {
            // Every template must exist before anything is added. Each template rule becomes a new
            // project rule unless it has to be skipped, and all additions are saved together at
            // the end.
            var ids = (businessRuleTemplateIds ?? Array.Empty<int>()).Distinct().ToList();
            var templates = await _context.BusinessRuleTemplates.Include(t => t.Rules).Where(t => ids.Contains(t.Id)).ToListAsync();
            if (templates.Count != ids.Count)
                throw new NotFoundEntityException("Business rule template not found");
            var types = (await _context.OrderTypes.Where(t => t.ProjectId == projectId && !t.IsRemoved).ToListAsync())
                .GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First().Id.ToString());
            var names = await _context.BusinessRules.Where(r => r.ProjectId == projectId).Select(r => r.Name).ToListAsync();
            var result = new ApplyBusinessRulesTemplateResult();
            foreach (var rule in templates.SelectMany(t => t.Rules))
            {
                var conditions = MapOrderTypes(rule.Conditions, v => types.TryGetValue(v ?? "", out var id) ? id : null);
                // A rule is skipped when the project already has its name, including a name added
                // earlier in this call, or when an order type name found no type here and so
                // mapped to null. For example, a condition on type "Bug" in a project without
                // "Bug" skips the rule.
                if (names.Contains(rule.Name) || conditions.Any(c => c.Type == BusinessRuleConditionType.OrderType && c.Values.Contains(null)))
                {
                    result.Skipped.Add(rule.Name);
                    continue;
                }
                names.Add(rule.Name);
                result.Added.Add(rule.Name);
                // Added rules get the current time as Modified but no modifier.
                _context.BusinessRules.Add(new BusinessRule
                {
                    ProjectId = projectId,
                    Name = rule.Name,
                    Description = rule.Description,
                    IsDisabled = rule.IsDisabled,
                    Actions = rule.Actions,
                    Conditions = JsonConvert.SerializeObject(conditions),
                    Modified = DateTime.UtcNow
                });
            }
            await _context.SaveChangesAsync();
            return result;
        }

        #endregion
    }
}
