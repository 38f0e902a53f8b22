namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.KPI
{
    public class KpiMetricsListItem
    {
    }

    public class CreateKpiMetricsDto
    {
    }

    public class KpiMetricsDto
    {
    }

    public class OrderKpiMetricsDto
    {
    }
}
