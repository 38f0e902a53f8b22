using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage
{
    public class ProjectRepository
    {
        public int Id { get; set; }
        public RepositoryType Type { get; set; }
    }

    public class ProjectFtpRepository : ProjectRepository
    {
    }

    public class ProjectSftpRepository : ProjectRepository
    {
    }

    public class NetworkShareRepository : ProjectRepository
    {
    }

    public enum RepositoryStoreType
    {
    }
}
