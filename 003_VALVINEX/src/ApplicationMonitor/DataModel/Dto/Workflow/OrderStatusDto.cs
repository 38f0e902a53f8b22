namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Workflow
{
    public class OrderStatusDto
    {
    }

    public class RemovedStatusItem
    {
    }

    public class StatusMappingItem
    {
    }
}
