/*
 * Manages KPI metrics per order type, lists them per project, keeps reusable metric templates and
 * reads the metrics bound to one order. Apart from create and list, a metrics set is addressed by
 * orderTypeId, and every call accepts a CancellationToken.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.KPI;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces
{
    public interface IKpiTrackerService
    {
        Task<List<KpiMetricsListItem>> GetKpiMetricsListAsync(int projectId, CancellationToken cancellationToken);
        Task<KpiMetricsDto> CreateKpiMetrics(CreateKpiMetricsDto dto, CancellationToken cancellationToken);
        Task<KpiMetricsDto> GetKpiMetrics(int orderTypeId, CancellationToken cancellationToken);
        Task<KpiMetricsListItem> FindKpiMetricsByOrderType(int orderTypeId, CancellationToken cancellationToken);
        Task DeleteKpiMetricsAsync(int orderTypeId, CancellationToken cancellationToken);
        /// <summary>
        /// Saving as draft, applying changes and discarding changes each work on a whole
        /// KpiMetricsDto or order type, so a metrics set can hold pending edits that are later
        /// applied or discarded.
        /// </summary>
        Task<KpiMetricsDto> SaveMetricsAsDraft(KpiMetricsDto dto, CancellationToken cancellationToken);
        Task<KpiMetricsDto> ApplyChangesKpiMetrics(KpiMetricsDto dto, CancellationToken cancellationToken);
        Task<KpiMetricsDto> DiscardChangesKpiMetrics(int orderTypeId, CancellationToken cancellationToken);
        /// <summary>
        /// CheckMetrics yields only a bool for the given DTO, while UpdateMetricsStructure returns
        /// a new KpiMetricsDto.
        /// </summary>
        Task<bool> CheckMetrics(KpiMetricsDto dto, CancellationToken cancellationToken);
        Task<KpiMetricsDto> UpdateMetricsStructure(KpiMetricsDto dto, CancellationToken cancellationToken);
        /// <summary>
        /// Templates are named: creation takes a name plus the metrics to copy, and
        /// FindKpiMetricsTemplateByName looks one up by that name.
        /// </summary>
        Task<ListItem> CreateKpiMetricsTemplate(string templateName, KpiMetricsDto dto, CancellationToken cancellationToken);
        Task<List<ListItem>> GetKpiMetricsTemplates(CancellationToken cancellationToken);
        /// <summary>
        /// Applying a template targets one order type, and the calendar id may be null.
        /// </summary>
        Task<KpiMetricsDto> ApplyKpiMetricsTemplate(int templateId, int orderTypeId, int? calendarId, CancellationToken cancellationToken);
        Task DeleteKpiMetricsTemplateAsync(int templateId, CancellationToken cancellationToken);
        Task<ListItem> FindKpiMetricsTemplateByName(string templateName, CancellationToken cancellationToken);
        /// <summary>
        /// Reads the metrics for a single order by its order id, unlike the per-order-type calls
        /// above.
        /// </summary>
        Task<OrderKpiMetricsDto> GetOrderKpiMetrics(int orderId, CancellationToken cancellationToken);
    }
}
