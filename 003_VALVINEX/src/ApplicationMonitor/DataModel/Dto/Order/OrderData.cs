using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Core;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Order;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Order
{
    public class OrderData
    {
        public OrderData(TabOrder order)
        {
        }
    }

    public class OrderObject : ActionData
    {
    }
}
