/*
 * An abstract project storage location with three concrete forms: FTP and SFTP, which carry a
 * port, and a network share, which does not. Type classes it as operational, delivery or
 * artifacts.
 */
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage
{
    public abstract class ProjectRepository
    {
        public int Id { get; set; }
        public int ProjectId { get; set; }
        public RepositoryType Type { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string Path { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public int DisplayOrder { get; set; }

        /// <summary>
        /// This follows the ShouldSerialize{Property} pattern. Serializers that honor the pattern
        /// always leave Password out, whatever its value.
        /// </summary>
        public bool ShouldSerializePassword() => false;
    }

    public class ProjectFtpRepository : ProjectRepository
    {
        /// <summary>
        /// The ports default to the protocols' standard ports when a new instance is made: 21 for
        /// FTP and 22 for SFTP.
        /// </summary>
        public int Port { get; set; } = 21;
    }

    public class ProjectSftpRepository : ProjectRepository
    {
        public int Port { get; set; } = 22;
    }

    public class NetworkShareRepository : ProjectRepository
    {
    }

    public enum RepositoryStoreType
    {
        Ftp,
        Share,
        Sftp
    }
}
