/*
 * An order row. It belongs to a project, has an order type and a status, may point to a parent
 * order, and keeps its attribute values as OrderAttributeValue rows. Removal is tracked by
 * IsRemoved together with the nullable RemovingStatus and RemovingError, and OrderJobStatus
 * exposes the same status and error pair.
 */
using System;
using System.Collections.Generic;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Workflow;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Order
{
    public class TabOrder
    {
        public int Id { get; set; }
        /// <summary>
        /// Number is separate from Id, and BusinessRuleRunOrder stores both.
        /// </summary>
        public int Number { get; set; }
        public int ProjectId { get; set; }
        public Project Project { get; set; }
        public int OrderTypeId { get; set; }
        public OrderType OrderType { get; set; }
        public int StatusId { get; set; }
        public OrderStatus Status { get; set; }
        /// <summary>
        /// Only the parent id is kept; there is no navigation property for the parent.
        /// </summary>
        public int? ParentId { get; set; }
        public DateTime Created { get; set; }
        public int CreatedById { get; set; }
        public DateTime? Modified { get; set; }
        public DateTime? DueDate { get; set; }
        public int? ModifiedById { get; set; }
        public bool IsRemoved { get; set; }
        public RemovingStatus? RemovingStatus { get; set; }
        public string RemovingError { get; set; }
        public ICollection<OrderAttributeValue> Values { get; set; } = new List<OrderAttributeValue>();
    }

    /// <summary>
    /// The value of one attribute of the order type's template, as JSON.
    /// </summary>
    public class OrderAttributeValue
    {
        public int Id { get; set; }
        public int OrderId { get; set; }
        public int AttributeId { get; set; }
        public AttTemplate Attribute { get; set; }
        public string Value { get; set; }
    }
}
