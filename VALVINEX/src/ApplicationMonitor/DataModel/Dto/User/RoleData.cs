/*
 * A role reduced to its id and name.
 */
namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.User
{
    public class RoleData
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
