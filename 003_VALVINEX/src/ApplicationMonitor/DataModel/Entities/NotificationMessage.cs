using System;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities
{
    /// <summary>
    /// An in-app notification of a user about an entity (an order, ...), as Text.
    /// </summary>
    public class NotificationMessage
    {
        public int Id { get; set; }
        public int PersonId { get; set; }
        public ActionSubjectType Subject { get; set; }
        public int EntityId { get; set; }
        public int? InitiatorId { get; set; }
        public DateTime CreationDate { get; set; }
        public string Text { get; set; }
        public bool IsRead { get; set; }
    }
}
