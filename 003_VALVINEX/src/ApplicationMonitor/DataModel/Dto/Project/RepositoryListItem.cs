namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Project
{
    public class RepositoryListItem
    {
    }
}
