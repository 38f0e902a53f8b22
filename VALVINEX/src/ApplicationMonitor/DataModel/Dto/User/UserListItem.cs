/*
 * Rows for user lists. UserListItem gives the role as a name and carries the blocked flag, and
 * UserShortListItemDto adds IsSystem to it. UserShortItemWithSystem has the same flag with only an
 * id and a name, and does not derive from UserListItem.
 */
namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.User
{
    public class UserListItem
    {
        public int Id { get; set; }
        public string FullName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Role { get; set; }
        public bool IsBlocked { get; set; }
    }

    public class UserShortItemWithSystem
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsSystem { get; set; }
    }

    public class UserShortListItemDto : UserListItem
    {
        public bool IsSystem { get; set; }
    }
}
