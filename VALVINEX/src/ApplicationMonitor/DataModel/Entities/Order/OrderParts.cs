/*
 * Pieces tied to an order by OrderId: messages typed as request or note, links between two orders,
 * and artifacts. Each message and artifact records its creator and creation time. Messages also
 * keep an optional modification time.
 */
using System;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Order
{
    public class OrderMessage
    {
        public int Id { get; set; }
        public int OrderId { get; set; }
        public MessageType Type { get; set; }
        public string Text { get; set; }
        public int CreatedById { get; set; }
        public Person CreatedBy { get; set; }
        public DateTime Created { get; set; }
        public DateTime? Modified { get; set; }
    }

    public class OrderLink
    {
        public int Id { get; set; }
        /// <summary>
        /// A link is directed, with From and To as separate navigations, so a Blocks link from A to
        /// B is a different row from one from B to A.
        /// </summary>
        public int FromId { get; set; }
        public TabOrder From { get; set; }
        public int ToId { get; set; }
        public TabOrder To { get; set; }
        public OrderLinkType Type { get; set; }
    }

    /// <summary>
    /// A file stored in the project's Artifacts repository (Repo) or an outside address (Link).
    /// </summary>
    public class OrderArtifact
    {
        public int Id { get; set; }
        public int OrderId { get; set; }
        public ArtifactType Type { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// All location fields are optional strings or a nullable id, so which of them are filled
        /// depends on Type.
        /// </summary>
        public string Url { get; set; }
        public int? RepositoryId { get; set; }
        public string Path { get; set; }
        public string FileName { get; set; }
        public string ContentType { get; set; }
        public int CreatedById { get; set; }
        public Person CreatedBy { get; set; }
        public DateTime Created { get; set; }
    }
}
