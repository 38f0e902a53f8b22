namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.SLA
{
    public class SlaAttributeInfo
    {
    }

    public class SlaMetricsListItem
    {
    }

    public class CreateSlaMetricsDto
    {
    }

    public class SlaMetricsDto
    {
    }

    public class OrderSlaMetricsDto
    {
    }

    public class OrderSlaStatusDto
    {
    }
}
