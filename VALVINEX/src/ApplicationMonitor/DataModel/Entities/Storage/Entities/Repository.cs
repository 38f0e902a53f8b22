namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage.Entities
{
    /// <summary>
    /// Where a package's files lie: the project repository Id and the folder Path in it.
    /// </summary>
    public class Repository
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public RepositoryStoreType StoreType { get; set; }
        public string Address { get; set; }
        public string Path { get; set; }
    }
}
