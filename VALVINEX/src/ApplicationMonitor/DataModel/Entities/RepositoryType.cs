/*
 * The kinds of project repository: operational, delivery and artifacts.
 */
namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities
{
    public enum RepositoryType
    {
        Operational,
        Delivery,
        Artifacts
    }
}
