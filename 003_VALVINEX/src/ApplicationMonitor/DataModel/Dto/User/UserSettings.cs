namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.User
{
    public class UserProjectDto
    {
    }

    public class UserEmailNotificationsSettingsDto
    {
    }

    public class ChangePasswordDto
    {
    }
}
