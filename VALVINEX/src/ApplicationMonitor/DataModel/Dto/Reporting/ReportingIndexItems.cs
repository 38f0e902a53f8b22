/*
 * Per-engineer rows returned by the reporting queries of IDashboardService and carried in the
 * sections of EngineerReportDto. Workload rows count active and completed orders. The SLA, quality
 * and KPI rows share one shape: a nullable Index with failed and success counts.
 */
namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Reporting
{
    public class ReportingTeamWorkload
    {
        public int EngineerId { get; set; }
        public string Engineer { get; set; }
        public int ActiveOrdersCount { get; set; }
        public int CompletedOrdersCount { get; set; }
    }

    public class ReportingSlaCompliance
    {
        public int EngineerId { get; set; }
        public string Engineer { get; set; }
        /// <summary>
        /// Index is double?, so a row can hold its counts with no index value. The three classes
        /// match field for field but are separate types, so one cannot be assigned to another.
        /// </summary>
        public double? Index { get; set; }
        public int FailedCount { get; set; }
        public int SuccessCount { get; set; }
    }

    public class ReportingQualityIndexItem
    {
        public int EngineerId { get; set; }
        public string Engineer { get; set; }
        public double? Index { get; set; }
        public int FailedCount { get; set; }
        public int SuccessCount { get; set; }
    }

    public class ReportingKpiIndexItem
    {
        public int EngineerId { get; set; }
        public string Engineer { get; set; }
        public double? Index { get; set; }
        public int FailedCount { get; set; }
        public int SuccessCount { get; set; }
    }
}
