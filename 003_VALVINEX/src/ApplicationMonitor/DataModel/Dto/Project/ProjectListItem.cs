namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Project
{
    public class ProjectShortData
    {
    }

    public class ProjectListItem
    {
    }

    public class ProjectListItemShort
    {
    }

    public class AutomationListItem
    {
    }
}
