namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities
{
    public enum ActionSubjectType
    {
        Application,
        Order
    }

    public enum PersonTableConfigType
    {
        Order,
        Package,
        Project,
        User
    }
}
