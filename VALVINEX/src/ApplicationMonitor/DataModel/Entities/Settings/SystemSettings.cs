/*
 * System settings with date and time format strings, switches for email notifications and the API,
 * and a server base URL. ApiToken is a named token string with an id.
 */
namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Settings
{
    /// <summary>
    /// The single row of system-wide switches and choices.
    /// </summary>
    public class SystemSettings
    {
        public int Id { get; set; }
        public string DateFormat { get; set; }
        public string TimeFormat { get; set; }
        public bool EnableEmailNotifications { get; set; }
        public bool EnableApi { get; set; }
        public string ServerBaseUrl { get; set; }
    }

    public class ApiToken
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Token { get; set; }
    }
}
