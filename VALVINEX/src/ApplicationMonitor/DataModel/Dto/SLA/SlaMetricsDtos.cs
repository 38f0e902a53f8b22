using System;
using System.Collections.Generic;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.SLA.Enums;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.SLA
{
    /// <summary>
    /// A drop-down attribute of an order type with its values; a metric may apply only to orders with one of them.
    /// </summary>
    public class SlaAttributeInfo
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public List<string> Values { get; set; }
    }

    public class SlaMetricsListItem
    {
        public int Id { get; set; }
        public int OrderTypeId { get; set; }
        public string OrderTypeName { get; set; }
        public bool HasDraft { get; set; }
    }

    public class CreateSlaMetricsDto
    {
        public int OrderTypeId { get; set; }
        public int? CalendarId { get; set; }
        public List<SlaMetricDto> Metrics { get; set; } = new List<SlaMetricDto>();
    }

    /// <summary>
    /// IsDraft: Metrics is the unapplied draft rather than the actual structure.
    /// </summary>
    public class SlaMetricsDto : CreateSlaMetricsDto
    {
        public int Id { get; set; }
        public bool IsDraft { get; set; }
    }

    /// <summary>
    /// A metric's clock runs in working time while it is started; Statuses say what entering each status (by name)
    /// does to it. With an Attribute (by name), the metric applies only to orders whose value of it is AttributeValue.
    /// </summary>
    public class SlaMetricDto
    {
        public string Name { get; set; }
        public double TargetHours { get; set; }
        public string Attribute { get; set; }
        public string AttributeValue { get; set; }
        public List<SlaMetricStatusDto> Statuses { get; set; } = new List<SlaMetricStatusDto>();
    }

    public class SlaMetricStatusDto
    {
        public string Status { get; set; }
        public SlaTrackerState State { get; set; }
    }

    public class OrderSlaMetricsDto
    {
        public int OrderId { get; set; }
        public int CalendarId { get; set; }
        public List<SlaMetricDto> Metrics { get; set; }
    }

    /// <summary>
    /// State is null when no SLA metric applies to the order; TargetDate is the nearest target of a running metric.
    /// </summary>
    public class OrderSlaStatusDto
    {
        public int OrderId { get; set; }
        public SlaState? State { get; set; }
        public DateTime? TargetDate { get; set; }
        public DateTime? DueDate { get; set; }
        public List<OrderSlaMetricStatusDto> Metrics { get; set; }
    }

    public class OrderSlaMetricStatusDto
    {
        public string Name { get; set; }
        public SlaState State { get; set; }
        public double ElapsedHours { get; set; }
        public double TargetHours { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? StopDate { get; set; }
        public DateTime? TargetDate { get; set; }
    }
}
