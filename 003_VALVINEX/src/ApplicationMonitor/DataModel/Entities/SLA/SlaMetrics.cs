namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.SLA
{
    /// <summary>
    /// The SLA metrics of an order type: the actual structure and an unapplied draft, both JSON lists of SlaMetricDto.
    /// </summary>
    public class SlaMetrics
    {
        public int Id { get; set; }
        public int OrderTypeId { get; set; }
        public int? CalendarId { get; set; }
        public string Structure { get; set; }
        public string Draft { get; set; }
    }

    public class SlaMetricsTemplate
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Structure { get; set; }
    }
}
