/*
 * Runs the actions order by order: every SetStatus or SetAttribute action is applied to one order
 * before the next order starts. One of the three caught exception kinds stops that order's
 * remaining actions, marks it Failed and moves on; any other exception ends the whole run. Only
 * once every order is done are the notification actions run, each once, over the orders whose
 * result stayed Success. The results keep the order of the input list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.BusinessRules;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Order;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.BusinessRules;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Order;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.Common;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;

namespace Tordadex.VALVINEX.ApplicationMonitor.Services.Services
{
    /// <summary>
    /// Runs the actions of a business rule or a bulk edit on orders: changes go through the order service (so the
    /// orders' history records them), then the orders changed without error are notified about.
    /// </summary>
    public class BusinessRuleActionRunner
    {
        private readonly AppDbContext _context;
        private readonly IOrderService _orderService;
        private readonly IEmailTemplatesService _emailTemplatesService;
        private readonly ISystemSettingsService _systemSettingsService;
        private readonly EmailSender _emailSender;

        public BusinessRuleActionRunner(AppDbContext context, IOrderService orderService, IEmailTemplatesService emailTemplatesService,
            ISystemSettingsService systemSettingsService, EmailSender emailSender)
        {
            _context = context;
            _orderService = orderService;
            _emailTemplatesService = emailTemplatesService;
            _systemSettingsService = systemSettingsService;
            _emailSender = emailSender;
        }

        /// <summary>
        /// The orders come with their Status.
        /// </summary>
        public async Task<List<T>> RunAsync<T>(List<TabOrder> orders, List<BusinessRuleActionDto> actions, int userId, string ruleName, CancellationToken token)
            where T : OrderRuleExecutionResultDto, new()
        {
            // The login is looked up because ChangeStatus takes a login while UpdateOrder takes
            // the person id. An unknown id gives a null login.
            var login = await _context.Logons.Where(l => l.PersonId == userId).Select(l => l.Login).FirstOrDefaultAsync(token);
            var results = new List<T>();
            foreach (var order in orders)
            {
                // Cancellation is checked before each order; ChangeAsync runs without the token,
                // so an order whose actions have begun is finished first.
                token.ThrowIfCancellationRequested();
                // Result is left at the DTO's default unless an error is caught, and only results
                // equal to Success are notified later.
                var result = new T { OrderId = order.Id, Number = order.Number };
                try
                {
                    foreach (var action in actions ?? new List<BusinessRuleActionDto>())
                        await ChangeAsync(order, action, userId, login);
                }
                catch (Exception e) when (e is BusinesException || e is NotFoundEntityException || e is ForbidenException)
                {
                    // Clearing the change tracker drops any changes the failed actions left
                    // pending, so a later SaveChanges on this shared context does not write them.
                    // It also detaches every tracked entity, including the loaded orders.
                    _context.ChangeTracker.Clear();
                    result.Result = OrderRuleExecutionResultType.Failed;
                    result.Message = e.Message;
                }
                results.Add(result);
            }

            var done = results.Where(r => r.Result == OrderRuleExecutionResultType.Success).Select(r => r.OrderId).ToList();
            // Successful orders are reloaded without tracking, with type, project and status. This
            // way the notification text shows their state after the actions, for example the new
            // status name.
            var notified = await _context.Orders.AsNoTracking().Include(o => o.OrderType).ThenInclude(t => t.Project).Include(o => o.Status)
                .Where(o => done.Contains(o.Id)).OrderBy(o => o.Number).ToListAsync(token);
            foreach (var action in (actions ?? new List<BusinessRuleActionDto>()).Where(a => a.Type == BusinessRuleActionType.SendEmail || a.Type == BusinessRuleActionType.SendInAppNotification))
                await NotifyAsync(notified, action, userId, ruleName);
            return results;
        }

        private async Task ChangeAsync(TabOrder order, BusinessRuleActionDto action, int userId, string login)
        {
            // A SetStatus action is skipped when the order already has a status of that name.
            // Otherwise the target is looked up by name among the non-draft statuses of the
            // order's own type.
            if (action.Type == BusinessRuleActionType.SetStatus && order.Status.Name != action.Value)
            {
                var status = await _context.OrderStatuses.FirstOrDefaultAsync(s => s.OrderTypeId == order.OrderTypeId && !s.IsDraft && s.Name == action.Value)
                    ?? throw new BusinesException($"The order type has no status {action.Value}");
                await _orderService.ChangeStatus(order.Id, status.Id, login);
            }
            else if (action.Type == BusinessRuleActionType.SetAttribute)
            {
                // The attribute's type comes from the template attributes of the order type's
                // object template. When none matches, the type is null and ToToken keeps the value
                // as a JSON string.
                var type = await _context.AttTemplates.Where(a => a.Name == action.Attribute && _context.OrderTypes.Any(t => t.Id == order.OrderTypeId && t.ObjTemplateId == a.ObjTemplateId))
                    .Select(a => (AttributeType?)a.Type).FirstOrDefaultAsync();
                var update = new OrderObject();
                // A null attribute name is sent under the empty key.
                update.Values[action.Attribute ?? ""] = ToToken(type, action.Value);
                await _orderService.UpdateOrder(order.Id, update, userId);
            }
        }

        /// <summary>
        /// Turns the action's text into the JSON stored for an attribute. Empty text becomes JSON
        /// null. Number, boolean and user values are parsed, so "12" becomes the number 12 and
        /// "true" the boolean. Any other type, including an unknown one, stays a JSON string. Text
        /// that does not parse becomes a business error, which marks that order Failed.
        /// </summary>
        private static JToken ToToken(AttributeType? type, string value)
        {
            if (string.IsNullOrEmpty(value))
                return JValue.CreateNull();
            if (type != AttributeType.Number && type != AttributeType.Boolean && type != AttributeType.User)
                return new JValue(value);
            try
            {
                return JToken.Parse(value);
            }
            catch (JsonReaderException)
            {
                throw new BusinesException($"{value} is not a value of a {type} attribute");
            }
        }

        /// <summary>
        /// Maps each person id to the orders that concern them: the action's fixed UserIds, plus
        /// the person id held in the named attribute of each order.
        /// </summary>
        private async Task NotifyAsync(List<TabOrder> orders, BusinessRuleActionDto action, int userId, string ruleName)
        {
            var recipients = new Dictionary<int, List<TabOrder>>();
            foreach (var order in orders)
            {
                var value = action.Attribute == null ? null
                    : await _context.OrderAttributeValues.Where(v => v.OrderId == order.Id && v.Attribute.Name == action.Attribute).Select(v => v.Value).FirstOrDefaultAsync();
                // The stored value is JSON, so ToText unwraps it first: a stored 42 or "42" both
                // add person 42. A value that is not a whole number adds nobody.
                var assigned = int.TryParse(BusinessRuleService.ToText(value), out var id) ? new[] { id } : Array.Empty<int>();
                foreach (var personId in (action.UserIds ?? new List<int>()).Concat(assigned).Distinct())
                    (recipients.TryGetValue(personId, out var list) ? list : recipients[personId] = new List<TabOrder>()).Add(order);
            }
            // Recipients who are removed or unknown are not loaded, so they get nothing.
            var persons = await _context.Persons.Where(p => recipients.Keys.Contains(p.Id) && !p.IsRemoved).ToListAsync();
            if (action.Type == BusinessRuleActionType.SendEmail)
            {
                // An empty subject or body falls back to the business rule templates. The outer
                // mail template then wraps the filled body and the order list.
                var subject = string.IsNullOrWhiteSpace(action.Subject) ? await _emailTemplatesService.GetBusinessRuleEmailSubjectTemplateAsync() : action.Subject;
                var body = string.IsNullOrWhiteSpace(action.Body) ? await _emailTemplatesService.GetBusinessRuleEmailBodyTemplateAsync() : action.Body;
                var mail = await _emailTemplatesService.GetBusinessRuleEmailTemplateAsync();
                var item = await _emailTemplatesService.GetBusinessRuleOrderListEmailTemplateAsync();
                foreach (var person in persons)
                {
                    var list = recipients[person.Id];
                    // Each person gets one email. The subject and body are filled from the first
                    // order in their list, with {OrdersCount} set to the list length, and {Orders}
                    // becomes the item template filled for each order in turn.
                    var items = string.Concat(list.Select(o => Fill(item, ruleName, o, list.Count)));
                    await _emailSender.SendAsync(new[] { person.Email }, Fill(subject, ruleName, list[0], list.Count).Trim(),
                        mail.Replace("{Body}", Fill(body, ruleName, list[0], list.Count).Replace("{FullName}", person.FullName)).Replace("{Orders}", items));
                }
                return;
            }

            // In-app notifications create one message per person and order, filled with a count of
            // 1.
            var text = string.IsNullOrWhiteSpace(action.Body) ? await _emailTemplatesService.GetInAppNotificationTemplateAsync() : action.Body;
            foreach (var person in persons)
                foreach (var order in recipients[person.Id])
                    _context.NotificationMessages.Add(new NotificationMessage
                    {
                        PersonId = person.Id,
                        Subject = ActionSubjectType.Order,
                        EntityId = order.Id,
                        InitiatorId = userId,
                        CreationDate = DateTime.UtcNow,
                        Text = Fill(text, ruleName, order, 1).Replace("{FullName}", person.FullName)
                    });
            // All messages are saved together here; the email branch saves nothing.
            await _context.SaveChangesAsync();
        }

        private string Fill(string template, string ruleName, TabOrder order, int count)
        {
            // string.Replace with a null replacement removes the placeholder, so a missing type,
            // project or status leaves nothing in its place. {Link} is the server base URL without
            // a trailing '/', then "/order/" and the id; for example, base "X/" and order 7 give
            // "X/order/7".
            return template.Replace("{RuleName}", ruleName).Replace("{Project}", order.OrderType?.Project?.Name).Replace("{OrdersCount}", count.ToString())
                .Replace("{Number}", order.Number.ToString()).Replace("{OrderType}", order.OrderType?.Name).Replace("{Status}", order.Status?.Name)
                .Replace("{Link}", $"{_systemSettingsService.GetServerBaseUrl()?.TrimEnd('/')}/order/{order.Id}");
        }
    }
}
