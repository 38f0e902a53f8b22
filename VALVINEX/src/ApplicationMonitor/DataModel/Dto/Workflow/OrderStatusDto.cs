/*
 * A workflow status with its color, initial and final flags and a list of transitions; a removed
 * status with its order count; and a mapping from one status id to another.
 */
using System.Collections.Generic;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Workflow
{
    public class OrderStatusDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Color { get; set; }
        public bool IsInitial { get; set; }
        public bool IsFinal { get; set; }
        public List<OrderTransitionDto> Transitions { get; set; }
    }

    public class RemovedStatusItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int OrdersCount { get; set; }
    }

    /// <summary>
    /// The draft status that takes the orders of a removed status.
    /// </summary>
    public class StatusMappingItem
    {
        public int StatusId { get; set; }
        /// <summary>
        /// NewStatusId is nullable, so a mapping item can have no target status.
        /// </summary>
        public int? NewStatusId { get; set; }
    }
}
