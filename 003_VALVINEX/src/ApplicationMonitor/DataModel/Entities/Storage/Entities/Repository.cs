namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage.Entities
{
    public class Repository
    {
        public int Id { get; set; }
    }
}
