using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Notification;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using VALVINEX.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;

namespace VALVINEX.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [AddHeader("Content-Security-Policy", "default-src 'none'")]
    public class NotificationController : ControllerBase
    {
        private readonly INotificationService _notificationService;

        public NotificationController(INotificationService notificationService)
        {
            _notificationService = notificationService;
        }

        [HttpGet]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<IEnumerable<NotificationListItem>> GetNotReadNotificationMessages()
        {
            var userId = HttpContext.User.FindFirstValue("id");

            return await _notificationService.GetUserInnAppNotificationMessagesAsync(userId);
        }

        [HttpDelete("{messageId}")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task SetMessageAsRead(int messageId)
        {
            var userId = HttpContext.User.FindFirstValue("id");

            await _notificationService.SetMessageAsReadAsync(userId, messageId);
        }

        [ApiExplorerSettings(IgnoreApi = true)]
        [HttpDelete]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task SetMessagesAsRead(int[] messageIds)
        {
            var userId = HttpContext.User.FindFirstValue("id");

            await _notificationService.SetMessageAsReadAsync(userId, messageIds);
        }

        [HttpDelete("all")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task SetAllMessagesAsRead()
        {
            var userId = HttpContext.User.FindFirstValue("id");

            await _notificationService.SetAllMessagesAsReadAsync(userId);
        }

        [HttpGet("unread")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<int> GetUnreadMessagesCount()
        {
            var userId = HttpContext.User.FindFirstValue("id");

            var messages = await _notificationService.GetUserInnAppNotificationMessagesAsync(userId);

            var applicationNotifications = messages.Count(m => m.Subject == Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.ActionSubjectType.Application);
            var belongedApplicationsNotifications = messages.Where(m => m.Subject!= Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.ActionSubjectType.Application)
                .GroupBy(message => new {message.EntityId, message.Action, message.Subject, InitiatorId = message.Initiator?.Id})
                .Select(group => GroupByTime(group)).Sum();

            return belongedApplicationsNotifications + applicationNotifications;
        }


        private int GroupByTime(IEnumerable<NotificationListItem> notificationListItems)
        {
            long interval = TimeSpan.FromMinutes(5).Ticks;
            var sortedMessages = notificationListItems.OrderBy(n => n.CreationDate);

            DateTime lastTime = sortedMessages.First().CreationDate;


            int count = sortedMessages.Aggregate(1,
                (count, item) =>
                {
                    if (Math.Abs(item.CreationDate.Ticks - lastTime.Ticks) > interval)
                    {
                        lastTime = item.CreationDate;
                        return count + 1;
                    }

                    return count;
                });

            return count;
        }

        
    }
}
