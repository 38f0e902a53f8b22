using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;

namespace Tordadex.VALVINEX.ApplicationMonitor.Services.Services
{
    /// <summary>
    /// Mails one change of an order or a package to its subscribers who take order or package e-mails, with the
    /// project's order notification template and the change item template of the kind of change.
    /// </summary>
    public class SubscriberMailTask : IQueueTask
    {
        private readonly HistoryEntry _change;
        private readonly List<int> _persons;

        public SubscriberMailTask(HistoryEntry change, List<int> persons)
        {
            _change = change;
            _persons = persons;
        }

        public void Execute(IServiceProvider serviceProvider, CancellationToken cancellationToken)
        {
            SendAsync(serviceProvider).GetAwaiter().GetResult();
        }

        private async Task SendAsync(IServiceProvider services)
        {
            var context = services.GetRequiredService<AppDbContext>();
            var isOrder = _change.Subject == ActionSubjectType.Order;
            var persons = await context.Persons.Where(p => _persons.Contains(p.Id) && !p.IsRemoved && !p.IsBlocked
                && (isOrder ? p.OrderEmailNotificationsEnabled : p.PackageEmailNotificationsEnabled)).ToListAsync();
            if (persons.Count == 0)
                return;
            var entity = isOrder
                ? await context.Orders.Where(o => o.Id == _change.EntityId).Select(o => new { o.Number, o.ProjectId, Project = o.Project.Name, Title = o.OrderType.Name }).FirstAsync()
                : await context.Packages.Where(p => p.Id == _change.EntityId).Select(p => new { p.Number, p.ProjectId, Project = p.Project.Name, Title = p.Name }).FirstAsync();
            var template = await services.GetRequiredService<IProjectService>().GetOrderTemplateAsync(entity.ProjectId);
            var templates = services.GetRequiredService<IEmailTemplatesService>();
            var item = _change.Action switch
            {
                HistoryAction.AttributeChanged or HistoryAction.StatusChanged => await templates.GetOrderAttributeChangeItemTemplateAsync(),
                HistoryAction.LinkCreated or HistoryAction.LinkChanged or HistoryAction.LinkRemoved => await templates.GetOrderLinkTemplateAsync(),
                _ => await templates.GetOrderChangeTemplateAsync()
            };
            var initiator = await context.Persons.Where(p => p.Id == _change.InitiatorId).Select(p => p.FullName).FirstOrDefaultAsync();
            var changes = item.Replace("{Action}", _change.Action.ToString()).Replace("{Name}", WebUtility.HtmlEncode(_change.Name))
                .Replace("{OldValue}", WebUtility.HtmlEncode(_change.OldValue)).Replace("{NewValue}", WebUtility.HtmlEncode(_change.NewValue)).Replace("{Initiator}", WebUtility.HtmlEncode(initiator));
            var link = $"{services.GetRequiredService<ISystemSettingsService>().GetServerBaseUrl()?.TrimEnd('/')}/{(isOrder ? "order" : "package")}/{_change.EntityId}";
            var sender = services.GetRequiredService<EmailSender>();
            foreach (var person in persons)
            {
                string Fill(string text) => text.Replace("{FullName}", person.FullName).Replace("{OrderNumber}", entity.Number.ToString()).Replace("{OrderTitle}", entity.Title)
                    .Replace("{ProjectName}", entity.Project).Replace("{OrderLink}", link).Replace("{Changes}", changes);
                await sender.SendAsync(new[] { person.Email }, Fill(template.Subject).Trim(), Fill(template.Header + template.Item + template.Footer));
            }
        }
    }
}
