namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Order
{
    public class OrderInfo
    {
    }

    public class OrderRelationItem
    {
    }
}
