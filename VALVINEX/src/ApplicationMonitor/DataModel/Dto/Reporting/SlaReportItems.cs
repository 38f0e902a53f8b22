using System;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Reporting
{
    public class ReportingSlaComplianceByProject
    {
        public int ProjectId { get; set; }
        public string Project { get; set; }
        public double? Index { get; set; }
        public int FailedCount { get; set; }
        public int SuccessCount { get; set; }
    }

    /// <summary>
    /// HoursLeft: the least working time left to an SLA target among the project's active orders (negative once violated).
    /// </summary>
    public class SlaTimeLeftByProject
    {
        public int ProjectId { get; set; }
        public string Project { get; set; }
        public int OrdersCount { get; set; }
        public int ViolatedCount { get; set; }
        public double? HoursLeft { get; set; }
    }

    public class SlaTargetDateGroupByProject
    {
        public int ProjectId { get; set; }
        public string Project { get; set; }
        public DateTime Date { get; set; }
        public int Count { get; set; }
    }
}
