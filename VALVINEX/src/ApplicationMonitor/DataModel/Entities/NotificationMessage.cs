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
        public int Action { get; set; }
        public int? InitiatorId { get; set; }
        public Person Initiator { get; set; }
        public DateTime CreationDate { get; set; }
        public string Text { get; set; }
        public bool IsRead { get; set; }
    }

    /// <summary>
    /// A user who gets notified of the changes of an order or a package.
    /// </summary>
    public class Subscription
    {
        public int Id { get; set; }
        public int PersonId { get; set; }
        public Person Person { get; set; }
        public ActionSubjectType Subject { get; set; }
        public int EntityId { get; set; }
    }
}
