namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Settings
{
    public class SmtpSettings
    {
        public int Id { get; set; }
    }
}
