using System;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.KPI
{
    /// <summary>
    /// The KPI metrics of an order type, in force for orders created from EffectiveDate: the actual structure
    /// (a JSON list of KpiMetricDto) and an unapplied draft (a JSON KpiMetricsDto with its calendar and date).
    /// </summary>
    public class KpiMetrics
    {
        public int Id { get; set; }
        public int OrderTypeId { get; set; }
        public int? CalendarId { get; set; }
        public DateTime EffectiveDate { get; set; }
        public string Structure { get; set; }
        public string Draft { get; set; }
    }

    public class KpiMetricsTemplate
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Structure { get; set; }
    }
}
