/*
 * Enums that name what an action acts on and which kind of table a PersonTableConfig belongs to.
 */
namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities
{
    public enum ActionSubjectType
    {
        Application,
        Order,
        Package
    }

    public enum PersonTableConfigType
    {
        Order,
        Package,
        Project,
        User
    }
}
