/*
 * Declares the dashboard and reporting queries. Each takes a string userId, an optional company
 * and project, and a cancellation token. Chart queries return counts grouped by date, project,
 * engineer or order type. Reporting queries return per-engineer workload, SLA, quality and KPI
 * rows for a date range, and GenerateEngineerReport turns an EngineerReportDto into bytes.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Reporting;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Reporting.Export;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces
{
    public interface IDashboardService
    {
        Task<IEnumerable<CompletedOrderReportItem>> GetCompletedOrders(string userId, int? companyId, int? projectId, DateTime? fromDate, DateTime? toDate, CancellationToken cancellationToken);
        /// <summary>
        /// Two overloads share this name. This one takes a plain bool status flag and no date or
        /// engineer filters; the next takes a bool? flag plus a date range and both engineer ids.
        /// </summary>
        Task<IEnumerable<OrderByProjectReportItem>> GetOrdersGroupByProject(string userId, int? companyId, int? projectId, bool orderStatusIsFinished, bool showEmptyItem, CancellationToken cancellationToken);
        Task<IEnumerable<OrderByProjectReportItem>> GetOrdersGroupByProject(string userId, int? companyId, int? projectId, bool? orderStatusIsFinished, DateTime? fromDate, DateTime? toDate, int? engineerId, int? qaEngineerId, bool showEmptyItem, CancellationToken cancellationToken);
        /// <summary>
        /// role is a free string here and in the reporting queries. EngineerReportDto keeps
        /// separate packaging and QA engineer sections for the workload, SLA and external quality
        /// results.
        /// </summary>
        Task<IEnumerable<TeamWorkloadReportItem>> GetTeamWorkload(string userId, int? companyId, int? projectId, bool showEmptyItem, string role, CancellationToken cancellationToken);
        /// <summary>
        /// numberOfDays is nullable here and in GetOrdersBySlaTargetDate.
        /// </summary>
        Task<IEnumerable<DueDatesGroupByProjectReportItem>> GetOrdersByDueDates(string userId, int? companyId, int? projectId, bool showEmptyItem, int? numberOfDays, CancellationToken cancellationToken);
        Task<IEnumerable<OrderByOrderTypeReportItem>> GetOrderCountGroupByOrderType(string userId, int? companyId, int? projectId, bool? orderStatusIsFinished, DateTime? fromDate, DateTime? toDate, int? engineerId, int? qaEngineerId, bool showEmptyItem, CancellationToken cancellationToken);
        Task<IEnumerable<ReportingTeamWorkload>> GetReportingTeamWorkload(string userId, int? companyId, int? projectId, DateTime? fromDate, DateTime? toDate, string role, CancellationToken cancellationToken);
        Task<IEnumerable<ReportingSlaCompliance>> GetReportingSlaCompliance(string userId, int? companyId, int? projectId, DateTime? fromDate, DateTime? toDate, string role, CancellationToken cancellationToken);
        Task<IEnumerable<ReportingSlaComplianceByProject>> GetReportingSlaComplianceByProject(string userId, int? companyId, int? projectId, DateTime? fromDate, DateTime? toDate, CancellationToken cancellationToken);
        Task<IEnumerable<SlaTimeLeftByProject>> GetDashboardSlaTimeLeft(string userId, int? companyId, int? projectId, CancellationToken cancellationToken);
        Task<IEnumerable<SlaTargetDateGroupByProject>> GetOrdersBySlaTargetDate(string userId, int? companyId, int? projectId, int? numberOfDays, CancellationToken cancellationToken);
        Task<IEnumerable<ReportingQualityIndexItem>> GetReportingExternalQualityIndex(string userId, int? companyId, int? projectId, DateTime? fromDate, DateTime? toDate, string role, CancellationToken cancellationToken);
        Task<IEnumerable<ReportingQualityIndexItem>> GetReportingInternalQualityIndex(string userId, int? companyId, int? projectId, DateTime? fromDate, DateTime? toDate, string role, CancellationToken cancellationToken);
        /// <summary>
        /// Unlike the other per-engineer reporting queries, this one takes no role.
        /// </summary>
        Task<IEnumerable<ReportingKpiIndexItem>> GetReportingKpiIndex(string userId, int? companyId, int? projectId, DateTime? fromDate, DateTime? toDate, CancellationToken cancellationToken);
        /// <summary>
        /// Returns raw bytes, with no content type or file name in the contract.
        /// </summary>
        Task<byte[]> GenerateEngineerReport(string userId, EngineerReportDto dto, CancellationToken cancellationToken);
    }
}
