/*
 * Manages who is subscribed to changes on orders and packages, a user's in-app notification
 * messages and their read state, and sending notifications for a history entry. Order and package
 * calls mirror each other, and most pass the acting user's uid alongside the target id. All calls
 * are asynchronous except NotifySubscribers.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Notification;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.User;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces
{
    public interface INotificationService
    {
        /// <summary>
        /// When onlyCurrentUser is true, the listing is meant to cover just the caller identified
        /// by uid; the package variant below takes the same flag.
        /// </summary>
        Task<IEnumerable<SubscriptionListItem>> GetOrderSubscribersAsync(int orderId, string uid, bool onlyCurrentUser);
        Task<SubscriptionDto> CreateOrderSubscriberAsync(int orderId, string uid, int userId);
        Task DeleteOrderSubscriberAsync(int orderId, string uid, int subscriptionId);
        /// <summary>
        /// The term narrows the candidate users who can still be subscribed to the order.
        /// </summary>
        Task<IEnumerable<UserListItem>> FindAvailableSubscriberForOrdersAsync(int orderId, string uid, string term);
        Task<SubscriptionDto> SubscribeCurrentUserForOrderAsync(int orderId, string uid);
        Task UnsubscribeCurrentUserFromOrderAsync(int orderId, string uid);
        Task<IEnumerable<SubscriptionListItem>> GetPackageSubscribersAsync(int packageId, string uid, bool onlyCurrentUser);
        Task<SubscriptionDto> CreatePackageSubscriberAsync(int packageId, string uid, int userId);
        Task DeletePackageSubscriberAsync(int packageId, string uid, int subscriptionId);
        Task<IEnumerable<UserListItem>> FindAvailableSubscriberForPackageAsync(int packageId, string uid, string term);
        Task<SubscriptionDto> SubscribeCurrentUserForPackageAsync(int packageId, string uid);
        Task UnsubscribeCurrentUserFromPackageAsync(int packageId, string uid);
        Task<IEnumerable<NotificationListItem>> GetUserInnAppNotificationMessagesAsync(string uid);
        Task SetMessageAsReadAsync(string uid, int messageId);
        /// <summary>
        /// This overload marks several messages at once, and the single-id overload above marks
        /// one.
        /// </summary>
        Task SetMessageAsReadAsync(string uid, int[] messageIds);
        Task SetAllMessagesAsReadAsync(string uid);
        Task CreateLicenseExpiresSoonNotificationAsync(string messageText);
        /// <summary>
        /// Takes a HistoryEntry and returns void, so the caller gets no task to await and no
        /// result.
        /// </summary>
        void NotifySubscribers(HistoryEntry change);
    }
}
