/*
 * Links a user to a subscription. The list item adds the user's full name and email for display.
 */
namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Notification
{
    public class SubscriptionDto
    {
        public int Id { get; set; }
        public int UserId { get; set; }
    }

    public class SubscriptionListItem
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        public string FullName { get; set; }
        public string Email { get; set; }
    }
}
