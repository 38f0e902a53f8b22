/*
 * Defines order types for a project and their workflows made of statuses and transitions, with
 * drafts that are applied or cleared and reusable order templates. Workflow edits can be held as a
 * draft until ApplyDraft, which takes a mapping for statuses that are removed.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Workflow;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces
{
    public interface IWorkflowService
    {
        /// <summary>
        /// The onlyEnabled and displayAll flags both narrow or widen the list of order types
        /// returned.
        /// </summary>
        Task<IEnumerable<OrderTypeDto>> GetOrderTypes(int orderType, bool onlyEnabled, bool displayAll);
        Task<OrderTypeDto> GetOrderType(int id);
        /// <summary>
        /// The draft flag chooses whether the draft workflow or the applied one is read.
        /// </summary>
        Task<IEnumerable<OrderStatusDto>> GetWorkflowByOrderTypeId(int orderTypeId, bool draft);
        Task<ListItem> FindOrderType(int projectId, string name);
        Task<OrderTypeDto> AddOrderType(int projectId, OrderTypeDto orderType);
        Task<OrderTypeDto> UpdateOrderType(OrderTypeDto orderType);
        Task RemoveOrderType(int id);
        Task<IEnumerable<OrderTemplateDto>> GetOrderTemplates(int projectId);
        Task SaveWorkflowTemplate(int orderTypeId, OrderTemplateDto orderTemplate);
        /// <summary>
        /// Lists statuses removed in the draft; ApplyDraft takes StatusMappingItem entries that can
        /// map them, and doCheckHasOrders chooses whether existing orders are checked first.
        /// </summary>
        Task<IEnumerable<RemovedStatusItem>> GetRemovedStatuses(int orderTypeId);
        Task ClearDraft(int orderTypeId);
        Task ApplyDraft(int orderTypeId, StatusMappingItem[] statusMapping, bool doCheckHasOrders);
        Task<IEnumerable<OrderStatusDto>> GetWorkflowByTemplateId(int templateId);
        /// <summary>
        /// Copies a template's workflow into the order type, while SaveWorkflowTemplate goes the
        /// other way and stores an order type's workflow as a template.
        /// </summary>
        Task CopyWorkflowFromTemplate(int orderTypeId, int templateId);
        Task RemoveOrderTemplate(int templateId);
        /// <summary>
        /// Statuses belong to an order type, and transitions belong to a status; each is then
        /// updated or removed by its own id.
        /// </summary>
        Task<OrderStatusDto> AddOrderStatus(int orderTypeId, OrderStatusDto status);
        Task<OrderStatusDto> UpdateOrderStatus(int orderStatusId, OrderStatusDto status);
        Task RemoveOrderStatus(int orderStatusId);
        Task<OrderTransitionDto> GetOrderTransition(int transitionId);
        Task<OrderTransitionDto> AddOrderTransition(int orderStatusId, OrderTransitionDto transition);
        Task<OrderTransitionDto> UpdateOrderTransition(int transitionId, OrderTransitionDto transition);
        Task RemoveOrderTransition(int transitionId);
    }
}
