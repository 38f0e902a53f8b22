using System.Collections.Generic;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Workflow
{
    public class OrderType
    {
        public int Id { get; set; }
        public int ProjectId { get; set; }
        public Project Project { get; set; }
        public string Name { get; set; }
        public string Color { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsRemoved { get; set; }
        public int? ObjTemplateId { get; set; }
        public ObjTemplate ObjTemplate { get; set; }
        public ICollection<OrderStatus> Statuses { get; set; } = new List<OrderStatus>();
    }

    /// <summary>
    /// A status of an order type's workflow, applied (orders use it) or draft (being edited), or of a workflow
    /// template. A draft status that stands for an applied one keeps its id in AppliedStatusId.
    /// </summary>
    public class OrderStatus
    {
        public int Id { get; set; }
        public int? OrderTypeId { get; set; }
        public OrderType OrderType { get; set; }
        public int? OrderTemplateId { get; set; }
        public OrderTemplate OrderTemplate { get; set; }
        public bool IsDraft { get; set; }
        public int? AppliedStatusId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Color { get; set; }
        public bool IsInitial { get; set; }
        public bool IsFinal { get; set; }
        public ICollection<OrderTransition> Transitions { get; set; } = new List<OrderTransition>();
    }

    public class OrderTransition
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int FromStatusId { get; set; }
        public OrderStatus FromStatus { get; set; }
        public int ToStatusId { get; set; }
        public OrderStatus ToStatus { get; set; }
    }

    /// <summary>
    /// A saved workflow (statuses and transitions) that can be copied into an order type's draft.
    /// </summary>
    public class OrderTemplate
    {
        public int Id { get; set; }
        public int ProjectId { get; set; }
        public Project Project { get; set; }
        public string Name { get; set; }
        public ICollection<OrderStatus> Statuses { get; set; } = new List<OrderStatus>();
    }
}
