/*
 * Pairs an entity id with the position it is displayed at.
 */
namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto
{
    public class DisplayOrderItem
    {
        public int Id { get; set; }
        public int DisplayOrder { get; set; }
    }
}
