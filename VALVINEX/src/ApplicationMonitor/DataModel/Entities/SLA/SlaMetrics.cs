namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.SLA
{
    /// <summary>
    /// The SLA metrics of an order type: the actual structure (a JSON list of SlaMetricDto) and an unapplied draft (a JSON
    /// SlaMetricsDto with its calendar).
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
