/*
 * One notification: the kind of entity it concerns and that entity's id, an action code, the
 * initiating user, creation time and text.
 */
using System;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.User;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Notification
{
    public class NotificationListItem
    {
        public int Id { get; set; }
        public ActionSubjectType Subject { get; set; }
        public int EntityId { get; set; }
        /// <summary>
        /// The action is a plain int, not an enum.
        /// </summary>
        public int Action { get; set; }
        public UserListItem Initiator { get; set; }
        public DateTime CreationDate { get; set; }
        public string Text { get; set; }
    }
}
