using System;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities
{
    /// <summary>
    /// One change of an entity (an order, ...): what was done, by whom, and the name, old and new value it touched.
    /// </summary>
    public class HistoryEntry
    {
        public int Id { get; set; }
        public ActionSubjectType Subject { get; set; }
        public int EntityId { get; set; }
        public HistoryAction Action { get; set; }
        public int InitiatorId { get; set; }
        public Person Initiator { get; set; }
        public DateTime CreationDate { get; set; }
        public string Name { get; set; }
        public string OldValue { get; set; }
        public string NewValue { get; set; }
    }

    public enum HistoryAction
    {
        Created,
        AttributeChanged,
        StatusChanged,
        LinkCreated,
        LinkChanged,
        LinkRemoved,
        MessageCreated,
        MessageChanged,
        MessageRemoved,
        ArtifactCreated,
        ArtifactChanged,
        ArtifactRemoved,
        Removed
    }
}
