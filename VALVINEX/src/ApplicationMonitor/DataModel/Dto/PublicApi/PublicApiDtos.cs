/*
 * Shapes returned by the public API for projects, users, order types, attribute templates,
 * statuses, orders and order SLA data. Related entities appear as names rather than nested
 * objects, for example Company, OrderType and Status.
 */
using System;
using System.Collections.Generic;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.PublicApi
{
    public class PublicApiProjectListItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public string Company { get; set; }
    }

    public class PublicApiUserListItem
    {
        public int Id { get; set; }
        public string FullName { get; set; }
        public string Email { get; set; }
        public bool IsBlocked { get; set; }
    }

    public class PublicApiOrderTypeDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsEnabled { get; set; }
    }

    public class PublicApiAttributeTemplateDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        /// <summary>
        /// Type is the attribute type as text, not an enum.
        /// </summary>
        public string Type { get; set; }
        public bool IsRequired { get; set; }
    }

    public class PublicApiOrderStatusDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// These flags mark where a status sits in the workflow: first or final.
        /// </summary>
        public bool IsInitial { get; set; }
        public bool IsFinal { get; set; }
    }

    /// <summary>
    /// RecordId is the project's short name and the order's number, e.g. "CRM-12".
    /// </summary>
    public class PublicApiOrderListItem
    {
        public int Id { get; set; }
        public string RecordId { get; set; }
        /// <summary>
        /// Number is also part of RecordId, but is given on its own so it can be sorted and
        /// filtered.
        /// </summary>
        public int Number { get; set; }
        public int OrderTypeId { get; set; }
        public string OrderType { get; set; }
        public string Status { get; set; }
        public DateTime Created { get; set; }
        public DateTime? Modified { get; set; }
    }

    public class PublicApiOrderDto
    {
        public int Id { get; set; }
        public string RecordId { get; set; }
        public int OrderTypeId { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// Attribute values keyed by name, as plain objects, so each value keeps whatever JSON form
        /// it is serialized with.
        /// </summary>
        public Dictionary<string, object> Attributes { get; set; }
    }

    /// <summary>
    /// SLA state of one order. Dates are nullable, so an order without a target or due date can
    /// carry none. Metrics may be null.
    /// </summary>
    public class PublicApiOrderSlaDto
    {
        public int OrderId { get; set; }
        public string State { get; set; }
        public DateTime? TargetDate { get; set; }
        public DateTime? DueDate { get; set; }
        public List<PublicApiOrderSlaMetricDto> Metrics { get; set; }
    }

    /// <summary>
    /// One SLA metric as hours used against hours allowed. For example ElapsedHours 5.5 with
    /// TargetHours 8 means 2.5 hours remain. State is the metric's state as text.
    /// </summary>
    public class PublicApiOrderSlaMetricDto
    {
        public string Name { get; set; }
        public string State { get; set; }
        public double ElapsedHours { get; set; }
        public double TargetHours { get; set; }
        public DateTime? TargetDate { get; set; }
    }
}
