namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Notification
{
    public class SubscriptionDto
    {
        public int UserId { get; set; }
    }

    public class SubscriptionListItem
    {
    }
}
