/*
 * A compact order summary, and a directed link between two orders that carries both ids and
 * numbers.
 */
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Order;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Order
{
    public class OrderInfo
    {
        public int Id { get; set; }
        public int Number { get; set; }
        public int ProjectId { get; set; }
        public int OrderTypeId { get; set; }
        public string OrderType { get; set; }
        public int StatusId { get; set; }
        public string Status { get; set; }
        public bool IsRemoved { get; set; }
    }

    /// <summary>
    /// From and To give the link a direction. The numbers sit beside the ids so the link can be
    /// shown without loading either order.
    /// </summary>
    public class OrderRelationItem
    {
        public int Id { get; set; }
        public OrderLinkType Type { get; set; }
        public int FromId { get; set; }
        public int FromNumber { get; set; }
        public int ToId { get; set; }
        public int ToNumber { get; set; }
    }
}
