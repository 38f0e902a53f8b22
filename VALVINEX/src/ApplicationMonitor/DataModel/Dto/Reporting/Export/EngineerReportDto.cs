/*
 * Holds the filters and section choices for an engineer report: an optional company, project and
 * date range, a date format string, and for each section a bool switch beside a collection of
 * rows. It is the argument of IDashboardService.GenerateEngineerReport, which returns the report
 * as bytes. The row collections use the same element types that the dashboard's reporting queries
 * return.
 */
using System;
using System.Collections.Generic;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Reporting;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Reporting.Export
{
    public class EngineerReportDto
    {
        public int? CompanyId { get; set; }
        public int? ProjectId { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public string DateFormat { get; set; }
        public IEnumerable<string> Projects { get; set; }
        public IEnumerable<EngineerReportEngineerItem> Engineers { get; set; }
        /// <summary>
        /// Each bool switch is paired with the Items collection after it. Both are plain settable
        /// properties, so nothing here keeps a switch and its collection in step. The collections
        /// have no initializer and start null.
        /// </summary>
        public bool WorkloadAsPackagingEngineer { get; set; }
        public IEnumerable<ReportingTeamWorkload> WorkloadAsPackagingEngineerItems { get; set; }
        public bool WorkloadAsQaEngineer { get; set; }
        public IEnumerable<ReportingTeamWorkload> WorkloadAsQaEngineerItems { get; set; }
        public bool SlaComplianceAsPackagingEngineer { get; set; }
        public IEnumerable<ReportingSlaCompliance> SlaComplianceAsPackagingEngineerItems { get; set; }
        public bool SlaComplianceAsQaEngineer { get; set; }
        public IEnumerable<ReportingSlaCompliance> SlaComplianceAsQaEngineerItems { get; set; }
        public bool InternalQuality { get; set; }
        public IEnumerable<ReportingQualityIndexItem> InternalQualityItems { get; set; }
        public bool ExternalQualityAsPackagingEngineer { get; set; }
        public IEnumerable<ReportingQualityIndexItem> ExternalQualityAsPackagingEngineerItems { get; set; }
        public bool ExternalQualityAsQaEngineer { get; set; }
        public IEnumerable<ReportingQualityIndexItem> ExternalQualityAsQaEngineerItems { get; set; }
        public bool Kpi { get; set; }
        public IEnumerable<ReportingKpiIndexItem> KpiItems { get; set; }
    }

    /// <summary>
    /// One engineer named in the report, given as an id and a display name.
    /// </summary>
    public class EngineerReportEngineerItem
    {
        public int EngineerId { get; set; }
        public string Engineer { get; set; }
    }
}
