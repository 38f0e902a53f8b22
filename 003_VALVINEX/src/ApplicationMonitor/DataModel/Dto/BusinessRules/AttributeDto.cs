namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.BusinessRules
{
    public class AttributeDto
    {
    }

    public class StringItemWithRemoved
    {
    }

    public class ListItemWithRemoved
    {
    }
}
