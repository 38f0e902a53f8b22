/*
 * Order shapes for reading and changing orders. OrderData flattens a TabOrder entity and its
 * attribute values into a name-keyed JSON dictionary. OrderObject receives changed values from
 * JSON into the same name-keyed form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Core;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Order;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Order
{
    public class OrderData
    {
        public OrderData(TabOrder order)
        {
            Id = order.Id;
            Number = order.Number;
            ProjectId = order.ProjectId;
            OrderTypeId = order.OrderTypeId;
            // The null-conditionals give null names when OrderType or Status is not loaded,
            // instead of throwing.
            OrderType = order.OrderType?.Name;
            StatusId = order.StatusId;
            Status = order.Status?.Name;
            ParentId = order.ParentId;
            Created = order.Created;
            CreatedById = order.CreatedById;
            Modified = order.Modified;
            IsRemoved = order.IsRemoved;
            // Each attribute value is stored as JSON text and parsed here. For example "42"
            // becomes an integer token and "\"abc\"" the string abc. Text that is not valid JSON
            // makes JToken.Parse throw. Two values with the same attribute name make ToDictionary
            // throw ArgumentException. Each value's Attribute must be loaded.
            Order = order.Values.ToDictionary(v => v.Attribute.Name, v => JToken.Parse(v.Value));
        }

        public int Id { get; set; }
        public int Number { get; set; }
        public int ProjectId { get; set; }
        public int OrderTypeId { get; set; }
        public string OrderType { get; set; }
        public int StatusId { get; set; }
        public string Status { get; set; }
        public int? ParentId { get; set; }
        public DateTime Created { get; set; }
        public int CreatedById { get; set; }
        public DateTime? Modified { get; set; }
        public bool IsRemoved { get; set; }
        public Dictionary<string, JToken> Order { get; set; }
    }

    /// <summary>
    /// Attribute values sent to change an order, by attribute name.
    /// </summary>
    public class OrderObject : ActionData
    {
        /// <summary>
        /// JSON properties that match no declared member of this class or ActionData land here. For
        /// example {"Title":"X"} gives Values["Title"] = "X". On output they are written back as
        /// top-level properties.
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, JToken> Values { get; set; } = new Dictionary<string, JToken>();
    }
}
