/*
 * Runs one bulk edit action on behalf of a named user, with cancellation, and returns a list of
 * BulkEditOrderExecutionResultDto.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.BusinessRules;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces
{
    public interface IBulkEditService
    {
        Task<List<BulkEditOrderExecutionResultDto>> ExecuteBulkOperationAsync(BulkEditActionDto actionDto, string userName, CancellationToken token);
    }
}
