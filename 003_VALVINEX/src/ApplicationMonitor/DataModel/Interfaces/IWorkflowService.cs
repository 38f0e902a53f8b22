using System.Collections.Generic;
using System.Threading.Tasks;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Workflow;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces
{
    public interface IWorkflowService
    {
        Task<IEnumerable<OrderTypeDto>> GetOrderTypes(int orderType, bool onlyEnabled, bool displayAll);
        Task<OrderTypeDto> GetOrderType(int id);
        Task<IEnumerable<OrderStatusDto>> GetWorkflowByOrderTypeId(int orderTypeId, bool draft);
    }
}
