namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Order
{
    public class TabOrder
    {
        public int Id { get; set; }
    }
}
