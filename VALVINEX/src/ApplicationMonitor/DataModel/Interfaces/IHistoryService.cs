/*
 * Fetches one page of history for an id and an integer type, paged by offset and limit.
 */
using System.Threading.Tasks;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces
{
    public interface IHistoryService
    {
        Task<HistoryResult> GetHistory(int id, int type, int offset, int limit);
    }
}
