/*
 * Manages per-order-type KPI metrics and measures them for orders. Each order type has at most one
 * KpiMetrics row holding an actual set (CalendarId, EffectiveDate and the metric list as JSON in
 * Structure) and an optional Draft holding a whole edited DTO as JSON. SaveAsync is the one write
 * path: it stores only the draft, or it overwrites the actual set and clears the draft. Templates
 * keep just a metric list and are applied by turning them into a create DTO. GetOrderKpiMetrics
 * rebuilds an order's status timeline from history, and Measure adds up working time per metric.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.KPI;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.KPI;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Workflow;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.Common;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;

namespace Tordadex.VALVINEX.ApplicationMonitor.Services.Services
{
    /// <summary>
    /// The KPI metrics of order types and templates of them; an order's KPIs are measured in working time over its
    /// status history.
    /// </summary>
    public class KpiTrackerService : IKpiTrackerService
    {
        private readonly AppDbContext _context;
        private readonly ISlaTrackerService _slaTrackerService;

        public KpiTrackerService(AppDbContext context, ISlaTrackerService slaTrackerService)
        {
            _context = context;
            _slaTrackerService = slaTrackerService;
        }

        #region Metrics

        public async Task<List<KpiMetricsListItem>> GetKpiMetricsListAsync(int projectId, CancellationToken cancellationToken)
        {
            // The inner join keeps only order types that have metrics, sorted by type name.
            return await MetricsListItems(t => t.ProjectId == projectId).ToListAsync(cancellationToken);
        }

        /// <summary>
        /// An order type has at most one set of KPI metrics.
        /// </summary>
        public async Task<KpiMetricsDto> CreateKpiMetrics(CreateKpiMetricsDto dto, CancellationToken cancellationToken)
        {
            // A removed order type counts as missing.
            if (!await _context.OrderTypes.AnyAsync(t => t.Id == dto.OrderTypeId && !t.IsRemoved, cancellationToken))
                throw new NotFoundEntityException("Order type is not found");
            if (await _context.KpiMetrics.AnyAsync(m => m.OrderTypeId == dto.OrderTypeId, cancellationToken))
                throw new BusinesException("The order type already has KPI metrics");
            var metrics = new KpiMetrics { OrderTypeId = dto.OrderTypeId };
            _context.KpiMetrics.Add(metrics);
            // The new row and its actual set go to the database in one save, and the returned DTO
            // carries the Id assigned by that save.
            return await SaveAsync(metrics, dto, false, cancellationToken);
        }

        /// <summary>
        /// The metrics of the order type as they are being edited: the draft if there is one, else the actual set.
        /// </summary>
        public async Task<KpiMetricsDto> GetKpiMetrics(int orderTypeId, CancellationToken cancellationToken)
        {
            var metrics = await FindKpiMetricsAsync(orderTypeId, cancellationToken);
            // A draft is read back as the whole DTO it was saved from, so its calendar and
            // effective date may differ from the actual set's.
            return ToDto(metrics, metrics.Draft != null);
        }

        public async Task<KpiMetricsListItem> FindKpiMetricsByOrderType(int orderTypeId, CancellationToken cancellationToken)
        {
            // Null when the order type has no metrics.
            return await MetricsListItems(t => t.Id == orderTypeId).FirstOrDefaultAsync(cancellationToken);
        }

        public async Task DeleteKpiMetricsAsync(int orderTypeId, CancellationToken cancellationToken)
        {
            // Deletes in one SQL statement without loading the row; zero deleted rows means there
            // was nothing to delete.
            if (await _context.KpiMetrics.Where(m => m.OrderTypeId == orderTypeId).ExecuteDeleteAsync(cancellationToken) == 0)
                throw new NotFoundEntityException("KPI metrics are not found");
        }

        public async Task<KpiMetricsDto> SaveMetricsAsDraft(KpiMetricsDto dto, CancellationToken cancellationToken)
        {
            // Only Draft changes; the actual set, and so every order's KPIs, stay as they were.
            return await SaveAsync(await FindKpiMetricsAsync(dto.OrderTypeId, cancellationToken), dto, true, cancellationToken);
        }

        public async Task<KpiMetricsDto> ApplyChangesKpiMetrics(KpiMetricsDto dto, CancellationToken cancellationToken)
        {
            // Overwrites the actual set and clears any draft.
            return await SaveAsync(await FindKpiMetricsAsync(dto.OrderTypeId, cancellationToken), dto, false, cancellationToken);
        }

        public async Task<KpiMetricsDto> DiscardChangesKpiMetrics(int orderTypeId, CancellationToken cancellationToken)
        {
            var metrics = await FindKpiMetricsAsync(orderTypeId, cancellationToken);
            // The actual set is untouched and returned as it is.
            metrics.Draft = null;
            await _context.SaveChangesAsync(cancellationToken);
            return ToDto(metrics, false);
        }

        /// <summary>
        /// True if the changes against the actual set are minor: only names, which change no order's KPIs;
        /// false if there is no set.
        /// </summary>
        public async Task<bool> CheckMetrics(KpiMetricsDto dto, CancellationToken cancellationToken)
        {
            var metrics = await _context.KpiMetrics.FirstOrDefaultAsync(m => m.OrderTypeId == dto.OrderTypeId, cancellationToken);
            if (metrics == null)
                return false;
            var actual = JsonConvert.DeserializeObject<List<KpiMetricDto>>(metrics.Structure);
            // Calendar, effective date and each metric's measured part must all match, compared
            // pairwise in list order, so reordering metrics counts as a change. Changing only a
            // field outside the measured part gives true, while changing a TargetHours from 8 to
            // 10 gives false.
            return metrics.CalendarId == dto.CalendarId && metrics.EffectiveDate == dto.EffectiveDate && actual.Count == dto.Metrics.Count
                && actual.Zip(dto.Metrics).All(p => MeasuredPart(p.First) == MeasuredPart(p.Second));
        }

        /// <summary>
        /// Rewrites the actual set and drops the draft; orders' KPIs are measured by the new structure, no old values are kept.
        /// </summary>
        public async Task<KpiMetricsDto> UpdateMetricsStructure(KpiMetricsDto dto, CancellationToken cancellationToken)
        {
            return await SaveAsync(await FindKpiMetricsAsync(dto.OrderTypeId, cancellationToken), dto, false, cancellationToken);
        }

        private IQueryable<KpiMetricsListItem> MetricsListItems(Expression<Func<OrderType, bool>> orderTypes) =>
            from m in _context.KpiMetrics
            join t in _context.OrderTypes.Where(orderTypes) on m.OrderTypeId equals t.Id
            orderby t.Name
            select new KpiMetricsListItem { Id = m.Id, OrderTypeId = t.Id, OrderTypeName = t.Name, HasDraft = m.Draft != null };

        private async Task<KpiMetrics> FindKpiMetricsAsync(int orderTypeId, CancellationToken cancellationToken)
        {
            return await _context.KpiMetrics.FirstOrDefaultAsync(m => m.OrderTypeId == orderTypeId, cancellationToken)
                ?? throw new NotFoundEntityException("KPI metrics are not found");
        }

        /// <summary>
        /// For a draft the whole DTO is serialized into Draft and the actual fields stay. Otherwise
        /// Draft is cleared and CalendarId, EffectiveDate and Structure take the DTO's values.
        /// Every caller passes an entity the context tracks, either loaded or just added, so one
        /// SaveChangesAsync persists it.
        /// </summary>
        private async Task<KpiMetricsDto> SaveAsync(KpiMetrics metrics, CreateKpiMetricsDto dto, bool draft, CancellationToken cancellationToken)
        {
            metrics.Draft = draft ? JsonConvert.SerializeObject(dto) : null;
            if (!draft)
            {
                metrics.CalendarId = dto.CalendarId;
                metrics.EffectiveDate = dto.EffectiveDate;
                metrics.Structure = JsonConvert.SerializeObject(dto.Metrics);
            }
            await _context.SaveChangesAsync(cancellationToken);
            return ToDto(metrics, draft);
        }

        private static KpiMetricsDto ToDto(KpiMetrics metrics, bool draft)
        {
            // A draft is deserialized as KpiMetricsDto; the actual set is assembled from the three
            // stored fields.
            var dto = draft ? JsonConvert.DeserializeObject<KpiMetricsDto>(metrics.Draft) : new KpiMetricsDto
            {
                CalendarId = metrics.CalendarId,
                EffectiveDate = metrics.EffectiveDate,
                Metrics = JsonConvert.DeserializeObject<List<KpiMetricDto>>(metrics.Structure)
            };
            // Id, OrderTypeId and IsDraft always come from the entity and the argument, overriding
            // whatever the draft JSON held.
            dto.Id = metrics.Id;
            dto.OrderTypeId = metrics.OrderTypeId;
            dto.IsDraft = draft;
            return dto;
        }

        private static string MeasuredPart(KpiMetricDto metric)
        {
            // Only the fields that change how an order is measured; every other field is left out,
            // so edits to them count as minor in CheckMetrics.
            return JsonConvert.SerializeObject(new { metric.Statuses, metric.TargetHours, metric.Attribute, metric.AttributeValue });
        }

        #endregion

        #region Metrics Templates

        public async Task<ListItem> CreateKpiMetricsTemplate(string templateName, KpiMetricsDto dto, CancellationToken cancellationToken)
        {
            // Only the metric list is kept; calendar and effective date are chosen when the
            // template is applied.
            var template = new KpiMetricsTemplate { Name = templateName, Structure = JsonConvert.SerializeObject(dto.Metrics) };
            _context.KpiMetricsTemplates.Add(template);
            await _context.SaveChangesAsync(cancellationToken);
            return new ListItem(template.Id, template.Name);
        }

        public async Task<List<ListItem>> GetKpiMetricsTemplates(CancellationToken cancellationToken)
        {
            return await _context.KpiMetricsTemplates.OrderBy(t => t.Name).Select(t => new ListItem(t.Id, t.Name)).ToListAsync(cancellationToken);
        }

        /// <summary>
        /// The template's structure becomes the order type's actual set, in force from today, made anew or replacing
        /// the one it has.
        /// </summary>
        public async Task<KpiMetricsDto> ApplyKpiMetricsTemplate(int templateId, int orderTypeId, int? calendarId, CancellationToken cancellationToken)
        {
            var template = await _context.KpiMetricsTemplates.FirstOrDefaultAsync(t => t.Id == templateId, cancellationToken)
                ?? throw new NotFoundEntityException("KPI metrics template is not found");
            var metrics = await _context.KpiMetrics.FirstOrDefaultAsync(m => m.OrderTypeId == orderTypeId, cancellationToken);
            // With no metrics yet, CreateKpiMetrics also checks that the order type exists and
            // isn't removed; otherwise the actual set is overwritten and any draft dropped.
            if (metrics == null)
                return await CreateKpiMetrics(ToCreateDto(template, orderTypeId, calendarId), cancellationToken);
            return await SaveAsync(metrics, ToCreateDto(template, orderTypeId, calendarId), false, cancellationToken);
        }

        public async Task DeleteKpiMetricsTemplateAsync(int templateId, CancellationToken cancellationToken)
        {
            if (await _context.KpiMetricsTemplates.Where(t => t.Id == templateId).ExecuteDeleteAsync(cancellationToken) == 0)
                throw new NotFoundEntityException("KPI metrics template is not found");
        }

        public async Task<ListItem> FindKpiMetricsTemplateByName(string templateName, CancellationToken cancellationToken)
        {
            return await _context.KpiMetricsTemplates.Where(t => t.Name == templateName).Select(t => new ListItem(t.Id, t.Name)).FirstOrDefaultAsync(cancellationToken);
        }

        private static CreateKpiMetricsDto ToCreateDto(KpiMetricsTemplate template, int orderTypeId, int? calendarId)
        {
            return new CreateKpiMetricsDto
            {
                OrderTypeId = orderTypeId,
                CalendarId = calendarId,
                EffectiveDate = DateTime.UtcNow.Date,
                Metrics = JsonConvert.DeserializeObject<List<KpiMetricDto>>(template.Structure)
            };
        }

        #endregion

        #region Order Metrics

        /// <summary>
        /// Each metric of the order type's actual set with the working time the order has spent in its statuses so far.
        /// </summary>
        public async Task<OrderKpiMetricsDto> GetOrderKpiMetrics(int orderId, CancellationToken cancellationToken)
        {
            // Status supplies the current status name for an order without history, and values
            // with their attributes feed the metrics' attribute condition.
            var order = await _context.Orders.Include(o => o.Status).Include(o => o.Values).ThenInclude(v => v.Attribute)
                .FirstOrDefaultAsync(o => o.Id == orderId, cancellationToken) ?? throw new NotFoundEntityException("Order is not found");
            var kpi = await FindKpiMetricsAsync(order.OrderTypeId, cancellationToken);
            // A set without its own calendar uses the project's default calendar.
            var calendarId = kpi.CalendarId ?? (await _slaTrackerService.GetProjectDefaultCalendarAsync(order.ProjectId, cancellationToken)).Id;
            // FirstAsync throws if the id matches no calendar; the calendar's exceptions are
            // loaded along with it.
            var calculator = new WorkingTimeCalculator(await _context.Calendars.Include(c => c.Exceptions).FirstAsync(c => c.Id == calendarId, cancellationToken));
            // Ordered by time, with Id breaking ties so changes at the same instant keep a fixed
            // order.
            var changes = await _context.History
                .Where(h => h.Subject == ActionSubjectType.Order && h.EntityId == order.Id && h.Action == HistoryAction.StatusChanged)
                .OrderBy(h => h.CreationDate).ThenBy(h => h.Id).ToListAsync(cancellationToken);
            // The timeline starts at the order's creation with the status before the first change,
            // or the current status if it never changed. E.g. created 09:00, New to Active at
            // 10:00 and Active to Done at 12:00 gives (09:00 New), (10:00 Active), (12:00 Done).
            var timeline = changes.Select(h => (At: h.CreationDate, Status: h.NewValue))
                .Prepend((At: order.Created, Status: changes.FirstOrDefault()?.OldValue ?? order.Status.Name)).ToList();
            // Each value is stored as JSON and turned back into text, so a JSON string compares
            // without its quotes; two values with the same attribute name make ToDictionary throw.
            var values = order.Values.ToDictionary(v => v.Attribute.Name, v => JToken.Parse(v.Value).ToString());
            var now = DateTime.UtcNow;
            var metrics = JsonConvert.DeserializeObject<List<OrderKpiMetricDto>>(kpi.Structure);
            // When the order was created before EffectiveDate no metric is measured, and a metric
            // whose attribute value doesn't match is skipped too. Skipped metrics are returned
            // with the values they were deserialized with.
            foreach (var metric in metrics.Where(m => order.Created >= kpi.EffectiveDate && (m.Attribute == null || values.GetValueOrDefault(m.Attribute) == m.AttributeValue)))
                Measure(metric, timeline, calculator, now);
            return new OrderKpiMetricsDto { OrderId = order.Id, CalendarId = calendarId, Metrics = metrics };
        }

        /// <summary>
        /// Sums the working time of the timeline's spans in the metric's statuses; a metric whose statuses the order
        /// has never entered stays not applicable.
        /// </summary>
        private static void Measure(OrderKpiMetricDto metric, List<(DateTime At, string Status)> timeline, WorkingTimeCalculator calculator, DateTime now)
        {
            var spent = TimeSpan.Zero;
            var entered = false;
            var inside = false;
            for (var i = 0; i < timeline.Count; i++)
            {
                // Each span runs from its entry's time to the next entry's, the last one up to
                // now, and counts only while its status is one of the metric's.
                inside = metric.Statuses.Contains(timeline[i].Status);
                entered |= inside;
                if (inside)
                    spent += calculator.GetWorkingTime(timeline[i].At, i + 1 < timeline.Count ? timeline[i + 1].At : now);
            }
            // After the loop, inside tells whether the latest status is one of the metric's. With
            // Statuses {Active} and TargetHours 3, the example timeline gives 2 hours if 10:00 to
            // 12:00 is all working time, and it ends in Done, so the result is Met. If the order
            // were still in Active it would be InProgress, and more than 3 hours gives Missed even
            // while still inside.
            metric.SpentHours = spent.TotalHours;
            metric.State = !entered ? KpiState.NotApplicable : metric.SpentHours > metric.TargetHours ? KpiState.Missed
                : inside ? KpiState.InProgress : KpiState.Met;
        }

        #endregion
    }
}
