using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.BusinessRules
{
    public class AttributeDto
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public AttributeType Type { get; set; }
    }

    /// <summary>
    /// Id is the value as conditions and actions hold it (a status name, an attribute value, a user's id).
    /// </summary>
    public class StringItemWithRemoved
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool IsRemoved { get; set; }
    }

    public class ListItemWithRemoved
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsRemoved { get; set; }
    }
}
