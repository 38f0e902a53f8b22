using System;
using System.Collections.Generic;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.KPI
{
    public class KpiMetricsListItem
    {
        public int Id { get; set; }
        public int OrderTypeId { get; set; }
        public string OrderTypeName { get; set; }
        public bool HasDraft { get; set; }
    }

    /// <summary>
    /// The metrics count for orders created from EffectiveDate, in working time of the calendar (else the project's default).
    /// </summary>
    public class CreateKpiMetricsDto
    {
        public int OrderTypeId { get; set; }
        public int? CalendarId { get; set; }
        public DateTime EffectiveDate { get; set; }
        public List<KpiMetricDto> Metrics { get; set; } = new List<KpiMetricDto>();
    }

    /// <summary>
    /// IsDraft: this is the unapplied draft rather than the actual set.
    /// </summary>
    public class KpiMetricsDto : CreateKpiMetricsDto
    {
        public int Id { get; set; }
        public bool IsDraft { get; set; }
    }

    /// <summary>
    /// A metric is met when an order spends at most TargetHours of working time in the Statuses (by name).
    /// With an Attribute (by name), it applies only to orders whose value of it is AttributeValue.
    /// </summary>
    public class KpiMetricDto
    {
        public string Name { get; set; }
        public List<string> Statuses { get; set; } = new List<string>();
        public double TargetHours { get; set; }
        public string Attribute { get; set; }
        public string AttributeValue { get; set; }
    }

    public class OrderKpiMetricsDto
    {
        public int OrderId { get; set; }
        public int CalendarId { get; set; }
        public List<OrderKpiMetricDto> Metrics { get; set; }
    }

    public class OrderKpiMetricDto : KpiMetricDto
    {
        public double SpentHours { get; set; }
        public KpiState State { get; set; }
    }

    /// <summary>
    /// NotApplicable: the metric is not for the order, or the order has not been in its statuses;
    /// InProgress: the order is in them still, within the target.
    /// </summary>
    public enum KpiState
    {
        NotApplicable,
        InProgress,
        Met,
        Missed
    }
}
