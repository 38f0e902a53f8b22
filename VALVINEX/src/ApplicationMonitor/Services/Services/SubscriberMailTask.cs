/*
 * Sends one HTML mail per eligible subscriber about a batch of history entries for a single order
 * or package, run as a queued task. Execute blocks on SendAsync. SendAsync takes the subject kind
 * and entity id from the first change and keeps only the given people who are active, unblocked
 * and opted in for that kind. It loads the entity's number, project and title, renders every
 * change through the item template that ItemTemplateAsync picks, and fills the project's order
 * template once per recipient. Every change in the batch is treated as belonging to the first
 * entry's entity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;

namespace Tordadex.VALVINEX.ApplicationMonitor.Services.Services
{
    /// <summary>
    /// Mails the changes of an order or a package to its subscribers who take order or package e-mails, with the
    /// project's order notification template and, for each change, the item template of its kind.
    /// </summary>
    public class SubscriberMailTask : IQueueTask
    {
        /// <summary>
        /// SendAsync reads Subject and EntityId from element 0 only, so the list must not be empty
        /// and every entry should concern that same order or package.
        /// </summary>
        private readonly List<HistoryEntry> _changes;
        /// <summary>
        /// Candidate recipient ids; removed, blocked or opted-out people among them are dropped
        /// without error when the recipients are loaded.
        /// </summary>
        private readonly List<int> _persons;

        public SubscriberMailTask(List<HistoryEntry> changes, List<int> persons)
        {
            _changes = changes;
            _persons = persons;
        }

        public void Execute(IServiceProvider serviceProvider, CancellationToken cancellationToken)
        {
            // Blocks the queue worker until every mail is sent. GetAwaiter().GetResult() rethrows
            // the original exception rather than an AggregateException.
            SendAsync(serviceProvider).GetAwaiter().GetResult();
        }

        /// <summary>
        /// The when guard covers both attribute and status changes, so such a change with both
        /// values null falls through to the generic change template, as every other action does.
        /// </summary>
        private static Task<string> ItemTemplateAsync(IEmailTemplatesService templates, HistoryEntry change) => change.Action switch
        {
            HistoryAction.AttributeChanged or HistoryAction.StatusChanged when change.OldValue != null || change.NewValue != null => templates.GetOrderAttributeChangeItemTemplateAsync(),
            HistoryAction.LinkCreated or HistoryAction.LinkChanged or HistoryAction.LinkRemoved => templates.GetOrderLinkTemplateAsync(),
            _ => templates.GetOrderChangeTemplateAsync()
        };

        private async Task SendAsync(IServiceProvider services)
        {
            var context = services.GetRequiredService<AppDbContext>();
            var (subject, entityId) = (_changes[0].Subject, _changes[0].EntityId);
            var isOrder = subject == ActionSubjectType.Order;
            // The ternary picks the opt-in flag that matches the subject; for example, a package
            // change checks PackageEmailNotificationsEnabled.
            var persons = await context.Persons.Where(p => _persons.Contains(p.Id) && !p.IsRemoved && !p.IsBlocked
                && (isOrder ? p.OrderEmailNotificationsEnabled : p.PackageEmailNotificationsEnabled)).ToListAsync();
            // With nobody left to notify, nothing else is loaded and no mail is sent.
            if (persons.Count == 0)
                return;
            // FirstAsync throws if the order or package no longer exists.
            var entity = isOrder
                ? await context.Orders.Where(o => o.Id == entityId).Select(o => new { o.Number, o.ProjectId, Project = o.Project.Name,
                    Title = o.Values.Where(v => v.Attribute.Name == "Title").Select(v => v.Value).FirstOrDefault() }).FirstAsync()
                : await context.Packages.Where(p => p.Id == entityId).Select(p => new { p.Number, p.ProjectId, Project = p.Project.Name, Title = p.Name }).FirstAsync();
            // An order title is stored as JSON text, and parsing turns a JSON string value into
            // its bare text. Package names are used as they are.
            var title = isOrder && entity.Title != null ? JToken.Parse(entity.Title).ToString() : entity.Title;
            var template = await services.GetRequiredService<IProjectService>().GetOrderTemplateAsync(entity.ProjectId);
            var templates = services.GetRequiredService<IEmailTemplatesService>();
            var initiators = _changes.Select(c => c.InitiatorId).ToList();
            // Initiator names are loaded once for the whole batch. An unknown initiator gives
            // null, and Replace with null just removes the placeholder.
            var names = await context.Persons.Where(p => initiators.Contains(p.Id)).ToDictionaryAsync(p => p.Id, p => p.FullName);
            var changes = "";
            foreach (var change in _changes)
            {
                // Names and values are HTML-encoded before insertion; the Action enum name goes in
                // as plain text.
                changes += (await ItemTemplateAsync(templates, change)).Replace("{Action}", change.Action.ToString()).Replace("{Name}", WebUtility.HtmlEncode(change.Name))
                    .Replace("{OldValue}", WebUtility.HtmlEncode(change.OldValue)).Replace("{NewValue}", WebUtility.HtmlEncode(change.NewValue))
                    .Replace("{Initiator}", WebUtility.HtmlEncode(names.GetValueOrDefault(change.InitiatorId)));
            }
            // TrimEnd avoids a double slash; for example, a base of "x/" and entity 42 of an order
            // give "x/order/42".
            var link = $"{services.GetRequiredService<ISystemSettingsService>().GetServerBaseUrl()?.TrimEnd('/')}/{(isOrder ? "order" : "package")}/{entityId}";
            var sender = services.GetRequiredService<EmailSender>();
            foreach (var person in persons)
            {
                // {Changes} is replaced last, so placeholder-like text inside the rendered changes
                // is left untouched.
                string Fill(string text) => text.Replace("{FullName}", person.FullName).Replace("{OrderNumber}", entity.Number.ToString()).Replace("{OrderTitle}", title)
                    .Replace("{ProjectName}", entity.Project).Replace("{OrderLink}", link).Replace("{Changes}", changes);
                // Mails are sent one after another; a failed send stops the remaining recipients
                // and propagates out of Execute.
                await sender.SendAsync(new[] { person.Email }, Fill(template.Subject).Trim(), Fill(template.Header + template.Item + template.Footer));
            }
        }
    }
}
