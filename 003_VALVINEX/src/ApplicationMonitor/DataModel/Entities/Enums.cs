namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities
{
    public enum ActionSubjectType
    {
        Application
    }

    public enum PersonTableConfigType
    {
        Order,
        Package,
        Project,
        User
    }
}
