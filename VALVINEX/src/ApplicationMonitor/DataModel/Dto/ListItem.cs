/*
 * Id and name pair for lists. The parameterless constructor lets serializers create it before
 * setting properties.
 */
namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto
{
    public class ListItem
    {
        public ListItem()
        {
        }

        public ListItem(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public int Id { get; set; }
        public string Name { get; set; }
    }
}
