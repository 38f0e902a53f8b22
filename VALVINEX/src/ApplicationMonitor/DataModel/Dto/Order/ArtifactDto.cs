/*
 * An artifact of an order, either a link (Url) or a file (FileName), in two shapes: the full
 * record and a list row.
 */
using System;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Order;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Order
{
    public class ArtifactDto
    {
        public int Id { get; set; }
        public int OrderId { get; set; }
        public ArtifactType Type { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Url { get; set; }
        public string FileName { get; set; }
        /// <summary>
        /// The record stores the creator's id, while the list row shows the creator as text.
        /// </summary>
        public int CreatedById { get; set; }
        public DateTime Created { get; set; }
    }

    /// <summary>
    /// The list row has no OrderId, so it is only meaningful inside a known order's list.
    /// </summary>
    public class ArtifactListItem
    {
        public int Id { get; set; }
        public ArtifactType Type { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Url { get; set; }
        public string FileName { get; set; }
        public string CreatedBy { get; set; }
        public DateTime Created { get; set; }
    }
}
