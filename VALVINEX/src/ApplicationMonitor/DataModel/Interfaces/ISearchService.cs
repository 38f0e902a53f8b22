/*
 * Runs a paged text search for a user over an optional company and project, limited by a scope
 * string.
 */
using System.Threading.Tasks;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Search;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces
{
    public interface ISearchService
    {
        Task<SearchResult> Search(string userId, string phrase, string scope, int? companyId, int? projectId, int offset, int limit);
    }
}
