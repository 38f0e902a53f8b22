namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Workflow
{
    public class OrderStatusDto
    {
    }
}
