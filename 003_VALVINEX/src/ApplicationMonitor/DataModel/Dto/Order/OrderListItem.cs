using System.Collections.Generic;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Order
{
    public class OrderListItem
    {
    }

    public class OrderListResult
    {
        public IEnumerable<OrderListItem> Orders { get; set; }
        public long? TotalCount { get; set; }
    }
}
