namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto
{
    public class DisplayOrderItem
    {
    }
}
