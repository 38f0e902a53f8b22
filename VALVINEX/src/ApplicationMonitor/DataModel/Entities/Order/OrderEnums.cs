/*
 * Enums for order parts: artifact kind, message kind, link kind, and the stages of an order
 * removal job, from queued and running to completed or failed.
 */
namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Order
{
    public enum ArtifactType
    {
        Repo,
        Link
    }

    public enum MessageType
    {
        Request,
        Note
    }

    public enum OrderLinkType
    {
        Related,
        Duplicate,
        Blocks
    }

    public enum RemovingStatus
    {
        Queued,
        Running,
        Completed,
        Failed
    }
}
