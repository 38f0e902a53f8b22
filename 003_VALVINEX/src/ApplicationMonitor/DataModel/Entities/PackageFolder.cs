namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities
{
    public class PackageFolder
    {
        public int Id { get; set; }
    }
}
