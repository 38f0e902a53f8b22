using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Order;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Order
{
    public class MessageDto
    {
        public int Id { get; set; }
        public int OrderId { get; set; }
        public MessageType Type { get; set; }
    }
}
