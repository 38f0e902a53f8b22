namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.User
{
    public class UserListItem
    {
        public int Id { get; set; }
    }

    public class UserShortItemWithSystem
    {
    }

    public class UserShortListItemDto
    {
    }
}
