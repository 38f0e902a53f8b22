using System.Collections.Generic;
using System.Threading.Tasks;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Project;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces
{
    public interface IProjectService
    {
        Task<IEnumerable<ListItem>> GetAvailableProjects(string userId, int? company);
        Task<RepositoryListItem> GetRepository(int id);
    }
}
