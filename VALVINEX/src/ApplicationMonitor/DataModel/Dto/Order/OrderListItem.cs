/*
 * One row of an order list, with project, type and status names next to their ids. OrderListResult
 * pairs the rows with a total count.
 */
using System;
using System.Collections.Generic;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Order
{
    public class OrderListItem
    {
        public int Id { get; set; }
        public int Number { get; set; }
        public int ProjectId { get; set; }
        public string Project { get; set; }
        public int OrderTypeId { get; set; }
        public string OrderType { get; set; }
        public int StatusId { get; set; }
        public string Status { get; set; }
        public int? ParentId { get; set; }
        public DateTime Created { get; set; }
        public DateTime? Modified { get; set; }
        public bool IsRemoved { get; set; }
    }

    public class OrderListResult
    {
        /// <summary>
        /// Declared as IEnumerable, so it may be a lazy sequence that is evaluated when read.
        /// </summary>
        public IEnumerable<OrderListItem> Orders { get; set; }
        /// <summary>
        /// Nullable long, so the total may be absent from a result.
        /// </summary>
        public long? TotalCount { get; set; }
    }
}
