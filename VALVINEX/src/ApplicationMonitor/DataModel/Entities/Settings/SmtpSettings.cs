/*
 * Mail server settings: host, port, SSL switch, credentials and sender address. Port has no
 * initializer, so a new instance starts at 0.
 */
namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Settings
{
    public class SmtpSettings
    {
        public int Id { get; set; }
        public string Host { get; set; }
        public int Port { get; set; }
        public bool EnableSsl { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string SenderEmail { get; set; }
    }
}
