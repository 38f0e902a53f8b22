using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Order;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;

namespace Tordadex.VALVINEX.ApplicationMonitor.Services.Services
{
    /// <summary>
    /// A stored order as the dashboard, the reports and the export see it. An order falls in a reporting period by
    /// its Date: when it was finished (entered a final status), else when it was created.
    /// </summary>
    public class ReportOrder
    {
        public TabOrder Order { get; set; }
        public List<HistoryEntry> StatusChanges { get; set; }
        public DateTime? Finished { get; set; }
        public DateTime Date => Finished ?? Order.Created;

        public string Value(string attribute)
        {
            var value = Order.Values.FirstOrDefault(v => v.Attribute.Name == attribute)?.Value;
            var token = value == null ? null : JToken.Parse(value);
            return token == null || token.Type == JTokenType.Null ? null : token.Type == JTokenType.String ? (string)token : JsonConvert.SerializeObject(token);
        }

        /// <summary>
        /// The person a user attribute (PackagingEngineer, QAEngineer, Assignee, ...) holds.
        /// </summary>
        public int? UserId(string attribute) => int.TryParse(Value(attribute), out var id) ? id : null;

        /// <summary>
        /// The period takes in the whole day of toDate; a missing bound sets no limit.
        /// </summary>
        public bool In(DateTime? fromDate, DateTime? toDate) => (fromDate == null || Date >= fromDate) && (toDate == null || Date < toDate.Value.Date.AddDays(1));
    }

    public static class ReportOrders
    {
        public const string PackagingEngineer = "PackagingEngineer";
        public const string QaEngineer = "QAEngineer";

        /// <summary>
        /// The projects of the user (of the company, or just the given one) and their orders that are not removed.
        /// </summary>
        public static async Task<(List<ListItem> Projects, List<ReportOrder> Orders)> LoadAsync(AppDbContext context, IProjectService projectService,
            string userId, int? companyId, int? projectId, CancellationToken cancellationToken)
        {
            var projects = (await projectService.GetAvailableProjects(userId, companyId)).Where(p => projectId == null || p.Id == projectId).ToList();
            var ids = projects.Select(p => p.Id).ToList();
            var orders = await context.Orders.Include(o => o.Project).Include(o => o.OrderType).Include(o => o.Status)
                .Include(o => o.Values).ThenInclude(v => v.Attribute)
                .Where(o => ids.Contains(o.ProjectId) && !o.IsRemoved).OrderBy(o => o.Id).ToListAsync(cancellationToken);
            var orderIds = orders.Select(o => o.Id).ToList();
            var changes = (await context.History
                .Where(h => h.Subject == ActionSubjectType.Order && h.Action == HistoryAction.StatusChanged && orderIds.Contains(h.EntityId))
                .OrderBy(h => h.CreationDate).ThenBy(h => h.Id).ToListAsync(cancellationToken)).ToLookup(h => h.EntityId);
            return (projects, orders.Select(o => new ReportOrder
            {
                Order = o,
                StatusChanges = changes[o.Id].ToList(),
                Finished = o.Status.IsFinal ? changes[o.Id].LastOrDefault()?.CreationDate ?? o.Modified ?? o.Created : null
            }).ToList());
        }

        public static IEnumerable<ReportOrder> Filter(this IEnumerable<ReportOrder> orders, bool? orderStatusIsFinished, DateTime? fromDate, DateTime? toDate,
            int? engineerId, int? qaEngineerId)
        {
            return orders.Where(o => (orderStatusIsFinished == null || (o.Finished != null) == orderStatusIsFinished) && o.In(fromDate, toDate)
                && (engineerId == null || o.UserId(PackagingEngineer) == engineerId) && (qaEngineerId == null || o.UserId(QaEngineer) == qaEngineerId));
        }

        public static async Task<Dictionary<int, string>> PersonNamesAsync(AppDbContext context, IEnumerable<int> ids, CancellationToken cancellationToken)
        {
            var list = ids.Distinct().ToList();
            return await context.Persons.Where(p => list.Contains(p.Id)).ToDictionaryAsync(p => p.Id, p => p.FullName, cancellationToken);
        }
    }
}
