namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.User
{
    public class UserProjectDto
    {
    }

    public class UserEmailNotificationsSettingsDto
    {
        public bool OrderNotificationsEnabled { get; set; }
        public bool PackageNotificationsEnabled { get; set; }
    }

    public class ChangePasswordDto
    {
        public string OldPassword { get; set; }
        public string NewPassword { get; set; }
    }
}
