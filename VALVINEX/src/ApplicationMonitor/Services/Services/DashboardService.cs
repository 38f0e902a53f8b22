/*
 * Builds dashboard figures and the engineer workbook from the orders of the visible projects.
 * Every public method first calls Load, then groups, counts and filters the loaded orders in
 * memory. Shared helpers turn these orders into per-project-and-day counts (ByProjectAndDay) or
 * per-engineer success and failure counts (Indexes, Index). SLA and KPI figures take one
 * tracker-service call per order. GenerateEngineerReport reuses the private builders on one loaded
 * order set and fills the request object before passing it to the generator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.KPI;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Reporting;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Reporting.Export;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.SLA;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;
using static Tordadex.VALVINEX.ApplicationMonitor.Services.Services.ReportOrders;

namespace Tordadex.VALVINEX.ApplicationMonitor.Services.Services
{
    /// <summary>
    /// Dashboard and reporting figures over the orders of the user's projects. showEmptyItem adds the groups that count
    /// no order: the projects, the order types, the days of the window, the engineers named on any of the orders.
    /// An index is the percentage of successes among successes and failures, null when there are none.
    /// </summary>
    public class DashboardService : IDashboardService
    {
        /// <summary>
        /// Injected collaborators; the service keeps no other state between calls, so each request
        /// reloads its data.
        /// </summary>
        private readonly AppDbContext _context;
        private readonly IProjectService _projectService;
        private readonly ISlaTrackerService _slaTrackerService;
        private readonly IKpiTrackerService _kpiTrackerService;
        private readonly IEngineersReportGenerator _reportGenerator;

        public DashboardService(AppDbContext context, IProjectService projectService, ISlaTrackerService slaTrackerService,
            IKpiTrackerService kpiTrackerService, IEngineersReportGenerator reportGenerator)
        {
            _context = context;
            _projectService = projectService;
            _slaTrackerService = slaTrackerService;
            _kpiTrackerService = kpiTrackerService;
            _reportGenerator = reportGenerator;
        }

        /// <summary>
        /// Returns the visible projects and their orders for the company and project filters; every
        /// report starts here.
        /// </summary>
        private Task<(List<ListItem> Projects, List<ReportOrder> Orders)> Load(string userId, int? companyId, int? projectId, CancellationToken cancellationToken)
        {
            return LoadAsync(_context, _projectService, userId, companyId, projectId, cancellationToken);
        }

        /// <summary>
        /// Maps engineer ids to names; callers read ids missing from the map as a null name through
        /// GetValueOrDefault.
        /// </summary>
        private Task<Dictionary<int, string>> Names(IEnumerable<int> ids, CancellationToken cancellationToken)
        {
            return PersonNamesAsync(_context, ids, cancellationToken);
        }

        /// <summary>
        /// Rounded to one decimal: 3 successes and 1 failure give 75.0, 2 and 1 give 66.7; with 0
        /// and 0 there is no ratio, so null instead of a division by zero.
        /// </summary>
        private static double? Index(int success, int failed) => success + failed == 0 ? null : Math.Round(100.0 * success / (success + failed), 1);

        /// <summary>
        /// Successes and failures by engineer (results without an engineer or an outcome count for nobody), by name.
        /// </summary>
        private async Task<List<T>> Indexes<T>(IEnumerable<(int? Key, bool? Success)> results, Func<int, string, int, int, T> make, CancellationToken cancellationToken)
        {
            // Results with no key or no outcome are dropped before grouping, so (5,true), (5,null)
            // and (null,false) yield one group for 5 with 1 success and 0 failures.
            var groups = results.Where(r => r.Key != null && r.Success != null).GroupBy(r => r.Key.Value).ToList();
            var names = await Names(groups.Select(g => g.Key), cancellationToken);
            // Sorted by engineer name; an engineer with no name gets a null Name and sorts first.
            return groups.OrderBy(g => names.GetValueOrDefault(g.Key))
                .Select(g => make(g.Key, names.GetValueOrDefault(g.Key), g.Count(r => r.Success == true), g.Count(r => r.Success == false))).ToList();
        }

        /// <summary>
        /// The window starts today in UTC and has numberOfDays + 1 days: null gives 7 (today to
        /// today+6), 0 only today, -1 none; below -1 Enumerable.Range throws.
        /// </summary>
        private static List<DateTime> Days(int? numberOfDays) => Enumerable.Range(0, (numberOfDays ?? 6) + 1).Select(d => DateTime.UtcNow.Date.AddDays(d)).ToList();

        private static List<T> ByProjectAndDay<T>(List<ListItem> projects, IEnumerable<(int ProjectId, DateTime Date)> orders, List<DateTime> days, bool showEmptyItem,
            Func<ListItem, DateTime, int, T> make)
        {
            // Only the date part is compared, so an order due at 15:00 today counts for today;
            // dates outside the window, including past ones, are not counted.
            var counts = orders.Where(o => days.Contains(o.Date.Date)).GroupBy(o => (o.ProjectId, o.Date.Date)).ToDictionary(g => g.Key, g => g.Count());
            // Every project is paired with every day in project order then day order; pairs with
            // no orders are kept only when showEmptyItem is set.
            return projects.SelectMany(p => days.Select(d => (Project: p, Date: d, Count: counts.GetValueOrDefault((p.Id, d)))))
                .Where(x => showEmptyItem || x.Count > 0).Select(x => make(x.Project, x.Date, x.Count)).ToList();
        }

        public async Task<IEnumerable<CompletedOrderReportItem>> GetCompletedOrders(string userId, int? companyId, int? projectId, DateTime? fromDate, DateTime? toDate, CancellationToken cancellationToken)
        {
            // Finished.Value is read without a check, so the orders returned by Filter(true, ...)
            // must all have Finished set.
            var (_, orders) = await Load(userId, companyId, projectId, cancellationToken);
            return orders.Filter(true, fromDate, toDate, null, null).GroupBy(o => o.Finished.Value.Date).OrderBy(g => g.Key)
                .Select(g => new CompletedOrderReportItem { Date = g.Key, Count = g.Count() }).ToList();
        }

        public Task<IEnumerable<OrderByProjectReportItem>> GetOrdersGroupByProject(string userId, int? companyId, int? projectId, bool orderStatusIsFinished, bool showEmptyItem, CancellationToken cancellationToken)
        {
            // Converts the bool to the nullable form and passes no dates and no engineers.
            return GetOrdersGroupByProject(userId, companyId, projectId, orderStatusIsFinished, null, null, null, null, showEmptyItem, cancellationToken);
        }

        public async Task<IEnumerable<OrderByProjectReportItem>> GetOrdersGroupByProject(string userId, int? companyId, int? projectId, bool? orderStatusIsFinished, DateTime? fromDate, DateTime? toDate, int? engineerId, int? qaEngineerId, bool showEmptyItem, CancellationToken cancellationToken)
        {
            var (projects, orders) = await Load(userId, companyId, projectId, cancellationToken);
            // Orders are counted per project, so those whose ProjectId is not among the loaded
            // projects never appear in the result.
            var counts = orders.Filter(orderStatusIsFinished, fromDate, toDate, engineerId, qaEngineerId).GroupBy(o => o.Order.ProjectId).ToDictionary(g => g.Key, g => g.Count());
            return projects.Select(p => new OrderByProjectReportItem { ProjectId = p.Id, Project = p.Name, Count = counts.GetValueOrDefault(p.Id) })
                .Where(i => showEmptyItem || i.Count > 0).ToList();
        }

        public async Task<IEnumerable<TeamWorkloadReportItem>> GetTeamWorkload(string userId, int? companyId, int? projectId, bool showEmptyItem, string role, CancellationToken cancellationToken)
        {
            var (_, orders) = await Load(userId, companyId, projectId, cancellationToken);
            // The engineer list takes everyone named in the role on any order, finished or not, so
            // with showEmptyItem an engineer with only finished orders shows a count of 0.
            var engineers = orders.Select(o => o.UserId(role)).Where(id => id != null).Select(id => id.Value).Distinct().ToList();
            // The count, however, covers only active orders, that is those with Finished still
            // null.
            var counts = orders.Where(o => o.Finished == null && o.UserId(role) != null).GroupBy(o => o.UserId(role).Value).ToDictionary(g => g.Key, g => g.Count());
            var names = await Names(engineers, cancellationToken);
            return engineers.Select(id => new TeamWorkloadReportItem { EngineerId = id, Engineer = names.GetValueOrDefault(id), Count = counts.GetValueOrDefault(id) })
                .Where(i => showEmptyItem || i.Count > 0).OrderBy(i => i.Engineer).ToList();
        }

        public async Task<IEnumerable<DueDatesGroupByProjectReportItem>> GetOrdersByDueDates(string userId, int? companyId, int? projectId, bool showEmptyItem, int? numberOfDays, CancellationToken cancellationToken)
        {
            var (projects, orders) = await Load(userId, companyId, projectId, cancellationToken);
            // Only active orders with a due date go into the day buckets.
            var due = orders.Where(o => o.Finished == null && o.Order.DueDate != null).Select(o => (o.Order.ProjectId, o.Order.DueDate.Value));
            return ByProjectAndDay(projects, due, Days(numberOfDays), showEmptyItem,
                (p, d, c) => new DueDatesGroupByProjectReportItem { ProjectId = p.Id, Project = p.Name, Date = d, Count = c });
        }

        public async Task<IEnumerable<OrderByOrderTypeReportItem>> GetOrderCountGroupByOrderType(string userId, int? companyId, int? projectId, bool? orderStatusIsFinished, DateTime? fromDate, DateTime? toDate, int? engineerId, int? qaEngineerId, bool showEmptyItem, CancellationToken cancellationToken)
        {
            var (projects, orders) = await Load(userId, companyId, projectId, cancellationToken);
            var ids = projects.Select(p => p.Id).ToList();
            // Lists the order types of the loaded projects that are not removed, sorted by name
            // with Id breaking ties, so the order stays stable when names repeat.
            var types = await _context.OrderTypes.Where(t => ids.Contains(t.ProjectId) && !t.IsRemoved).OrderBy(t => t.Name).ThenBy(t => t.Id)
                .Select(t => new OrderByOrderTypeReportItem { OrderTypeId = t.Id, OrderType = t.Name }).ToListAsync(cancellationToken);
            // Orders whose type is removed or not listed are counted here but attached to no item,
            // so they drop out of the result.
            var counts = orders.Filter(orderStatusIsFinished, fromDate, toDate, engineerId, qaEngineerId).GroupBy(o => o.Order.OrderTypeId).ToDictionary(g => g.Key, g => g.Count());
            types.ForEach(t => t.Count = counts.GetValueOrDefault(t.OrderTypeId));
            return types.Where(t => showEmptyItem || t.Count > 0).ToList();
        }

        private async Task<List<ReportingTeamWorkload>> ReportingTeamWorkload(IEnumerable<ReportOrder> orders, string role, CancellationToken cancellationToken)
        {
            // Orders with no user in the role are left out; each engineer's orders split into
            // active (no Finished) and completed, so the two counts add up to all orders of that
            // engineer.
            var groups = orders.Where(o => o.UserId(role) != null).GroupBy(o => o.UserId(role).Value).ToList();
            var names = await Names(groups.Select(g => g.Key), cancellationToken);
            return groups.Select(g => new ReportingTeamWorkload
            {
                EngineerId = g.Key,
                Engineer = names.GetValueOrDefault(g.Key),
                ActiveOrdersCount = g.Count(o => o.Finished == null),
                CompletedOrdersCount = g.Count(o => o.Finished != null)
            }).OrderBy(i => i.Engineer).ToList();
        }

        public async Task<IEnumerable<ReportingTeamWorkload>> GetReportingTeamWorkload(string userId, int? companyId, int? projectId, DateTime? fromDate, DateTime? toDate, string role, CancellationToken cancellationToken)
        {
            var (_, orders) = await Load(userId, companyId, projectId, cancellationToken);
            // Unlike the completed-orders report, Filter gets null for the first argument, so
            // active and finished orders are both passed to the workload builder.
            return await ReportingTeamWorkload(orders.Filter(null, fromDate, toDate, null, null), role, cancellationToken);
        }

        /// <summary>
        /// The overall SLA state of each order: met is a success, violated a failure.
        /// </summary>
        private async Task<List<(ReportOrder Order, bool? Success)>> SlaResults(IEnumerable<ReportOrder> orders, CancellationToken cancellationToken)
        {
            var results = new List<(ReportOrder, bool?)>();
            foreach (var order in orders)
            {
                // One tracker call per order, awaited in turn, so the time grows with the number
                // of orders.
                var state = (await _slaTrackerService.GetOrderSlaStatus(order.Order.Id, cancellationToken, false)).State;
                // Met maps to true and Violated to false; any other state maps to null, and
                // Indexes then drops it.
                results.Add((order, state == SlaState.Met ? true : state == SlaState.Violated ? false : null));
            }
            return results;
        }

        private async Task<List<ReportingSlaCompliance>> SlaCompliance(IEnumerable<ReportOrder> orders, string role, CancellationToken cancellationToken)
        {
            // Pairs each SLA outcome with the order's user in the role before grouping by
            // engineer.
            return await Indexes((await SlaResults(orders, cancellationToken)).Select(r => (r.Order.UserId(role), r.Success)),
                (id, name, success, failed) => new ReportingSlaCompliance { EngineerId = id, Engineer = name, SuccessCount = success, FailedCount = failed, Index = Index(success, failed) }, cancellationToken);
        }

        public async Task<IEnumerable<ReportingSlaCompliance>> GetReportingSlaCompliance(string userId, int? companyId, int? projectId, DateTime? fromDate, DateTime? toDate, string role, CancellationToken cancellationToken)
        {
            var (_, orders) = await Load(userId, companyId, projectId, cancellationToken);
            return await SlaCompliance(orders.Filter(null, fromDate, toDate, null, null), role, cancellationToken);
        }

        public async Task<IEnumerable<ReportingSlaComplianceByProject>> GetReportingSlaComplianceByProject(string userId, int? companyId, int? projectId, DateTime? fromDate, DateTime? toDate, CancellationToken cancellationToken)
        {
            var (projects, orders) = await Load(userId, companyId, projectId, cancellationToken);
            // Undecided SLA states are dropped before grouping by project.
            var results = (await SlaResults(orders.Filter(null, fromDate, toDate, null, null), cancellationToken)).Where(r => r.Success != null).ToLookup(r => r.Order.Order.ProjectId);
            // Projects with no decided result are left out, as this report has no showEmptyItem;
            // the rest keep the order of the project list.
            return projects.Where(p => results.Contains(p.Id)).Select(p =>
            {
                int success = results[p.Id].Count(r => r.Success == true), failed = results[p.Id].Count(r => r.Success == false);
                return new ReportingSlaComplianceByProject { ProjectId = p.Id, Project = p.Name, SuccessCount = success, FailedCount = failed, Index = Index(success, failed) };
            }).ToList();
        }

        /// <summary>
        /// The SLA status, with its metrics, of every active order.
        /// </summary>
        private async Task<List<(ReportOrder Order, OrderSlaStatusDto Sla)>> ActiveSla(IEnumerable<ReportOrder> orders, CancellationToken cancellationToken)
        {
            var results = new List<(ReportOrder, OrderSlaStatusDto)>();
            // Finished orders are skipped, so no tracker call is made for them.
            foreach (var order in orders.Where(o => o.Finished == null))
                results.Add((order, await _slaTrackerService.GetOrderSlaStatus(order.Order.Id, cancellationToken, true)));
            return results;
        }

        public async Task<IEnumerable<SlaTimeLeftByProject>> GetDashboardSlaTimeLeft(string userId, int? companyId, int? projectId, CancellationToken cancellationToken)
        {
            var (projects, orders) = await Load(userId, companyId, projectId, cancellationToken);
            // States that still have a clock; orders with a null state or any other state are left
            // out.
            var running = new[] { SlaState.InProgress, SlaState.Paused, SlaState.Violated };
            var tracked = (await ActiveSla(orders, cancellationToken)).Where(s => s.Sla.State != null && running.Contains(s.Sla.State.Value)).ToLookup(s => s.Order.Order.ProjectId);
            // HoursLeft is the smallest target minus elapsed value over the running metrics, so a
            // metric at 10.5 of 8 hours gives -2.5. The cast to double? makes Min return null on a
            // project with no running metric instead of throwing.
            return projects.Where(p => tracked.Contains(p.Id)).Select(p => new SlaTimeLeftByProject
            {
                ProjectId = p.Id,
                Project = p.Name,
                OrdersCount = tracked[p.Id].Count(),
                ViolatedCount = tracked[p.Id].Count(s => s.Sla.State == SlaState.Violated),
                HoursLeft = tracked[p.Id].SelectMany(s => s.Sla.Metrics).Where(m => running.Contains(m.State)).Min(m => (double?)Math.Round(m.TargetHours - m.ElapsedHours, 2))
            }).ToList();
        }

        public async Task<IEnumerable<SlaTargetDateGroupByProject>> GetOrdersBySlaTargetDate(string userId, int? companyId, int? projectId, int? numberOfDays, CancellationToken cancellationToken)
        {
            var (projects, orders) = await Load(userId, companyId, projectId, cancellationToken);
            // Active orders with an SLA target date go into day buckets; empty days are never
            // kept, since false is passed for showEmptyItem.
            var targets = (await ActiveSla(orders, cancellationToken)).Where(s => s.Sla.TargetDate != null).Select(s => (s.Order.Order.ProjectId, s.Sla.TargetDate.Value));
            return ByProjectAndDay(projects, targets, Days(numberOfDays), false,
                (p, d, c) => new SlaTargetDateGroupByProject { ProjectId = p.Id, Project = p.Name, Date = d, Count = c });
        }

        /// <summary>
        /// A finished order fails the external quality when it was reopened: moved on from a final status of its type.
        /// </summary>
        private async Task<List<ReportingQualityIndexItem>> ExternalQuality(List<ReportOrder> finished, string role, CancellationToken cancellationToken)
        {
            var types = finished.Select(o => o.Order.OrderTypeId).Distinct().ToList();
            // Final, non-draft status names of each order type that occurs, grouped by type; a
            // type with none gives an empty sequence from the lookup.
            var finals = (await _context.OrderStatuses.Where(s => s.IsFinal && !s.IsDraft && types.Contains(s.OrderTypeId.Value))
                .Select(s => new { s.OrderTypeId, s.Name }).ToListAsync(cancellationToken)).ToLookup(s => s.OrderTypeId, s => s.Name);
            // Each finished order counts once: it succeeds unless some status change left a final
            // status of its type, so a history Done to InWork, with Done final, is a failure.
            return await Indexes(finished.Select(o => (o.UserId(role), (bool?)!o.StatusChanges.Any(h => finals[o.Order.OrderTypeId].Contains(h.OldValue)))),
                (id, name, success, failed) => new ReportingQualityIndexItem { EngineerId = id, Engineer = name, SuccessCount = success, FailedCount = failed, Index = Index(success, failed) }, cancellationToken);
        }

        public async Task<IEnumerable<ReportingQualityIndexItem>> GetReportingExternalQualityIndex(string userId, int? companyId, int? projectId, DateTime? fromDate, DateTime? toDate, string role, CancellationToken cancellationToken)
        {
            var (_, orders) = await Load(userId, companyId, projectId, cancellationToken);
            // Materialised because ExternalQuality reads the list twice, once for the types and
            // once for the results.
            return await ExternalQuality(orders.Filter(true, fromDate, toDate, null, null).ToList(), role, cancellationToken);
        }

        /// <summary>
        /// A finished order fails the internal quality when it was sent back on its way: it entered a status it had
        /// already been in.
        /// </summary>
        private Task<List<ReportingQualityIndexItem>> InternalQuality(IEnumerable<ReportOrder> finished, string role, CancellationToken cancellationToken)
        {
            return Indexes(finished.Select(o =>
                {
                    // The path is the first status before any change, or the current status when
                    // there is none, followed by each new status; New, Work, Review, Work repeats
                    // Work and fails, while an order with no changes always succeeds.
                    var path = o.StatusChanges.Select(h => h.NewValue).Prepend(o.StatusChanges.FirstOrDefault()?.OldValue ?? o.Order.Status.Name).ToList();
                    // Status names are compared as exact strings by Distinct.
                    return (o.UserId(role), (bool?)(path.Distinct().Count() == path.Count));
                }),
                (id, name, success, failed) => new ReportingQualityIndexItem { EngineerId = id, Engineer = name, SuccessCount = success, FailedCount = failed, Index = Index(success, failed) }, cancellationToken);
        }

        public async Task<IEnumerable<ReportingQualityIndexItem>> GetReportingInternalQualityIndex(string userId, int? companyId, int? projectId, DateTime? fromDate, DateTime? toDate, string role, CancellationToken cancellationToken)
        {
            var (_, orders) = await Load(userId, companyId, projectId, cancellationToken);
            return await InternalQuality(orders.Filter(true, fromDate, toDate, null, null), role, cancellationToken);
        }

        /// <summary>
        /// Each KPI metric an order met counts as a success of its packaging engineer, each one missed as a failure.
        /// </summary>
        private async Task<List<ReportingKpiIndexItem>> Kpi(IEnumerable<ReportOrder> orders, CancellationToken cancellationToken)
        {
            var results = new List<(int?, bool?)>();
            // Caches per order type whether KPI metrics are defined, so FindKpiMetricsByOrderType
            // runs once per type instead of once per order.
            var measured = new Dictionary<int, bool>();
            foreach (var order in orders)
            {
                var type = order.Order.OrderTypeId;
                if (!measured.ContainsKey(type))
                    measured[type] = await _kpiTrackerService.FindKpiMetricsByOrderType(type, cancellationToken) != null;
                // Orders of a type without KPI metrics are skipped before their metrics are
                // fetched.
                if (!measured[type])
                    continue;
                var metrics = (await _kpiTrackerService.GetOrderKpiMetrics(order.Order.Id, cancellationToken)).Metrics;
                // Every Met or Missed metric counts separately, so an order with three met metrics
                // adds three successes; all of them go to the packaging engineer.
                results.AddRange(metrics.Where(m => m.State == KpiState.Met || m.State == KpiState.Missed).Select(m => (order.UserId(PackagingEngineer), (bool?)(m.State == KpiState.Met))));
            }
            return await Indexes(results,
                (id, name, success, failed) => new ReportingKpiIndexItem { EngineerId = id, Engineer = name, SuccessCount = success, FailedCount = failed, Index = Index(success, failed) }, cancellationToken);
        }

        public async Task<IEnumerable<ReportingKpiIndexItem>> GetReportingKpiIndex(string userId, int? companyId, int? projectId, DateTime? fromDate, DateTime? toDate, CancellationToken cancellationToken)
        {
            var (_, orders) = await Load(userId, companyId, projectId, cancellationToken);
            return await Kpi(orders.Filter(null, fromDate, toDate, null, null), cancellationToken);
        }

        /// <summary>
        /// Fills the report with the projects, the packaging and QA engineers of the orders in the period and the parts
        /// the report asks for, and makes the workbook.
        /// </summary>
        public async Task<byte[]> GenerateEngineerReport(string userId, EngineerReportDto dto, CancellationToken cancellationToken)
        {
            var (projects, all) = await Load(userId, dto.CompanyId, dto.ProjectId, cancellationToken);
            // All sections share this period-filtered set, with active and finished orders
            // together.
            var orders = all.Filter(null, dto.FromDate, dto.ToDate, null, null).ToList();
            // The quality sections take only finished orders.
            var finished = orders.Where(o => o.Finished != null).ToList();
            // Names come from both roles on the orders, so dto.Engineers lists everyone who is a
            // packaging or QA engineer on an order in the period, sorted by name.
            var names = await Names(orders.SelectMany(o => new[] { o.UserId(PackagingEngineer), o.UserId(QaEngineer) }).Where(id => id != null).Select(id => id.Value), cancellationToken);
            // The dto passed in is filled in place and then handed to the generator.
            dto.Projects = projects.Select(p => p.Name).ToList();
            dto.Engineers = names.OrderBy(n => n.Value).Select(n => new EngineerReportEngineerItem { EngineerId = n.Key, Engineer = n.Value }).ToList();
            if (dto.WorkloadAsPackagingEngineer)
                dto.WorkloadAsPackagingEngineerItems = await ReportingTeamWorkload(orders, PackagingEngineer, cancellationToken);
            if (dto.WorkloadAsQaEngineer)
                dto.WorkloadAsQaEngineerItems = await ReportingTeamWorkload(orders, QaEngineer, cancellationToken);
            // Each SLA section calls SlaCompliance anew, so asking for both roles queries the SLA
            // status of every order twice.
            if (dto.SlaComplianceAsPackagingEngineer)
                dto.SlaComplianceAsPackagingEngineerItems = await SlaCompliance(orders, PackagingEngineer, cancellationToken);
            if (dto.SlaComplianceAsQaEngineer)
                dto.SlaComplianceAsQaEngineerItems = await SlaCompliance(orders, QaEngineer, cancellationToken);
            // Internal quality is computed only for the packaging engineer role.
            if (dto.InternalQuality)
                dto.InternalQualityItems = await InternalQuality(finished, PackagingEngineer, cancellationToken);
            if (dto.ExternalQualityAsPackagingEngineer)
                dto.ExternalQualityAsPackagingEngineerItems = await ExternalQuality(finished, PackagingEngineer, cancellationToken);
            if (dto.ExternalQualityAsQaEngineer)
                dto.ExternalQualityAsQaEngineerItems = await ExternalQuality(finished, QaEngineer, cancellationToken);
            if (dto.Kpi)
                dto.KpiItems = await Kpi(orders, cancellationToken);
            // The bytes are whatever the generator produces from the filled dto; sections not
            // asked for keep their incoming values.
            return _reportGenerator.Generate(dto);
        }
    }
}
