namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Settings
{
    /// <summary>
    /// A project's order notification e-mail: subject, header, one item per order, and footer.
    /// </summary>
    public class EmailTemplate
    {
        public int Id { get; set; }
        public int ProjectId { get; set; }
        public string Subject { get; set; }
        public string Header { get; set; }
        public string Item { get; set; }
        public string Footer { get; set; }
    }
}
