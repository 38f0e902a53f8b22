/*
 * Per-user payloads: a project entry with its company as text, the two email notification
 * switches, and an old/new password pair.
 */
namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.User
{
    public class UserProjectDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public string Company { get; set; }
    }

    public class UserEmailNotificationsSettingsDto
    {
        /// <summary>
        /// These match Person's OrderEmailNotificationsEnabled and
        /// PackageEmailNotificationsEnabled, but both default to false here while Person defaults
        /// them to true.
        /// </summary>
        public bool OrderNotificationsEnabled { get; set; }
        public bool PackageNotificationsEnabled { get; set; }
    }

    public class ChangePasswordDto
    {
        public string OldPassword { get; set; }
        public string NewPassword { get; set; }
    }
}
