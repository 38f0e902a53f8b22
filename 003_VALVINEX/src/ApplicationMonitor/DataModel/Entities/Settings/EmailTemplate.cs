namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Settings
{
    public class EmailTemplate
    {
        public int Id { get; set; }
    }
}
