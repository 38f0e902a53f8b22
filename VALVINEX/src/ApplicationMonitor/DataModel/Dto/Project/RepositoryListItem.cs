/*
 * One repository of a project: its type, store type, name, address, optional port, path, login and
 * display position.
 */
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Project
{
    public class RepositoryListItem
    {
        public int Id { get; set; }
        public int ProjectId { get; set; }
        public RepositoryType Type { get; set; }
        public RepositoryStoreType StoreType { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        /// <summary>
        /// Nullable, so an address may be given without a port.
        /// </summary>
        public int? Port { get; set; }
        public string Path { get; set; }
        public string Login { get; set; }
        /// <summary>
        /// DisplayOrder sets the place of the repository among the project's repositories.
        /// </summary>
        public int DisplayOrder { get; set; }
    }
}
