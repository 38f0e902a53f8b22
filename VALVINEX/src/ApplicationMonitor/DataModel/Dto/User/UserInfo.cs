/*
 * A user's profile with permission names as a string array, one RoleId and the email notification
 * switches. UserValue is a shorter id, name and email triple.
 */
namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.User
{
    public class UserInfo
    {
        public int Id { get; set; }
        public string FullName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string[] Permissions { get; set; }
        public int RoleId { get; set; }
        public UserEmailNotificationsSettingsDto EmailNotificationsSettings { get; set; }
    }

    public class UserValue
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
    }
}
