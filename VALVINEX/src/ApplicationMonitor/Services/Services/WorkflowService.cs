/*
 * Manages order types, their status-and-transition workflows and named workflow templates through
 * one Entity Framework context. Each order type's statuses carry an IsDraft flag: the status and
 * transition methods change only draft rows, and ApplyDraft merges the draft into the applied
 * rows. Draft copies point back to their source status through AppliedStatusId, which is how
 * ApplyDraft and GetRemovedStatuses tell kept statuses from dropped ones. Drafts and templates are
 * filled by the same CopyWorkflow routine, and each public change ends with one SaveChangesAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Workflow;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Workflow;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.Common;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;

namespace Tordadex.VALVINEX.ApplicationMonitor.Services.Services
{
    /// <summary>
    /// An order type's workflow has an applied version, which orders use, and a draft, which is edited and then
    /// applied. The draft always exists: it starts as a copy of the applied version and is copied again after
    /// it is applied or cleared.
    /// </summary>
    public class WorkflowService : IWorkflowService
    {
        /// <summary>
        /// One context serves every call, so entities loaded inside a method are tracked together
        /// and written by that method's single SaveChangesAsync.
        /// </summary>
        private readonly AppDbContext _context;

        public WorkflowService(AppDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// The orderType argument is matched against ProjectId. Removed types appear only when
        /// displayAll is true, disabled ones are dropped when onlyEnabled is true, and the list is
        /// sorted by Id.
        /// </summary>
        public async Task<IEnumerable<OrderTypeDto>> GetOrderTypes(int orderType, bool onlyEnabled, bool displayAll)
        {
            var types = await _context.OrderTypes
                .Where(t => t.ProjectId == orderType && (displayAll || !t.IsRemoved) && (!onlyEnabled || t.IsEnabled))
                .OrderBy(t => t.Id).ToListAsync();
            return types.Select(ToDto).ToList();
        }

        public async Task<OrderTypeDto> GetOrderType(int id)
        {
            var type = await _context.OrderTypes.FindAsync(id);
            // Returns null for an unknown id, whereas FindTypeAsync throws
            // NotFoundEntityException.
            return type == null ? null : ToDto(type);
        }

        public async Task<ListItem> FindOrderType(int projectId, string name)
        {
            // Removed types are skipped, so the name of a soft-deleted type finds nothing.
            var type = await _context.OrderTypes.FirstOrDefaultAsync(t => t.ProjectId == projectId && !t.IsRemoved && t.Name == name);
            return type == null ? null : new ListItem(type.Id, type.Name);
        }

        public async Task<OrderTypeDto> AddOrderType(int projectId, OrderTypeDto orderType)
        {
            // Every new type gets an object template with four fixed attributes: a required Title,
            // then create date, completion date and creator at DisplayOrder 1 to 3. It starts with
            // no statuses.
            var type = new OrderType
            {
                ProjectId = projectId,
                ObjTemplate = new ObjTemplate
                {
                    Attributes =
                    {
                        new AttTemplate { Name = "Title", DisplayName = "Title", Type = AttributeType.String, IsRequired = true },
                        new AttTemplate { Name = "CreateDate", DisplayName = "Create date", Type = AttributeType.Date, DisplayOrder = 1 },
                        new AttTemplate { Name = "CompletionDate", DisplayName = "Completion date", Type = AttributeType.Date, DisplayOrder = 2 },
                        new AttTemplate { Name = "Creator", DisplayName = "Creator", Type = AttributeType.User, DisplayOrder = 3 }
                    }
                }
            };
            // The name check runs while the new type still has its default Id, so it compares
            // against every non-removed type of the project.
            await ApplyAsync(type, orderType);
            _context.OrderTypes.Add(type);
            await _context.SaveChangesAsync();
            return ToDto(type);
        }

        public async Task<OrderTypeDto> UpdateOrderType(OrderTypeDto orderType)
        {
            var type = await FindTypeAsync(orderType.Id);
            await ApplyAsync(type, orderType);
            await _context.SaveChangesAsync();
            return ToDto(type);
        }

        public async Task RemoveOrderType(int id)
        {
            (await FindTypeAsync(id)).IsRemoved = true;
            await _context.SaveChangesAsync();
        }

        public async Task<IEnumerable<OrderTemplateDto>> GetOrderTemplates(int projectId)
        {
            return await _context.OrderTemplates.Where(t => t.ProjectId == projectId).OrderBy(t => t.Name)
                .Select(t => new OrderTemplateDto { Id = t.Id, Name = t.Name }).ToListAsync();
        }

        public async Task SaveWorkflowTemplate(int orderTypeId, OrderTemplateDto orderTemplate)
        {
            var type = await LoadTypeAsync(orderTypeId);
            var template = new OrderTemplate { ProjectId = type.ProjectId, Name = orderTemplate.Name };
            // Only the draft is stored in the template, so edits not yet applied are included.
            var draft = type.Statuses.Where(s => s.IsDraft).ToList();
            // The copies are new entities, so the template gets its own status and transition
            // rows, and later draft edits do not reach it.
            foreach (var copy in CopyWorkflow(draft, draft.SelectMany(s => s.Transitions)).Values)
                template.Statuses.Add(copy);
            _context.OrderTemplates.Add(template);
            await _context.SaveChangesAsync();
        }

        public async Task<IEnumerable<OrderStatusDto>> GetWorkflowByOrderTypeId(int orderTypeId, bool draft)
        {
            // The draft flag selects which of the two parallel status sets is returned.
            return await GetWorkflowAsync(s => s.OrderTypeId == orderTypeId && s.IsDraft == draft);
        }

        public async Task<IEnumerable<RemovedStatusItem>> GetRemovedStatuses(int orderTypeId)
        {
            var statuses = await _context.OrderStatuses.Where(s => s.OrderTypeId == orderTypeId).ToListAsync();
            // An applied status counts as removed when no draft status points back to it through
            // AppliedStatusId; these are the statuses whose orders ApplyDraft must move. Example:
            // applied 1 and 2 with draft copies pointing only to 1 lists 2.
            var removed = statuses.Where(s => !s.IsDraft && !statuses.Any(d => d.AppliedStatusId == s.Id)).ToList();
            var items = new List<RemovedStatusItem>();
            foreach (var status in removed)
                items.Add(new RemovedStatusItem { Id = status.Id, Name = status.Name, OrdersCount = await _context.Orders.CountAsync(o => o.StatusId == status.Id) });
            return items;
        }

        public async Task ClearDraft(int orderTypeId)
        {
            var type = await LoadTypeAsync(orderTypeId);
            // Captured before the draft rows are removed, so the new draft is copied from the
            // applied set alone.
            var applied = type.Statuses.Where(s => !s.IsDraft).ToList();
            _context.OrderStatuses.RemoveRange(type.Statuses.Where(s => s.IsDraft).ToList());
            // The new copies point back to their applied status, just as after ApplyDraft.
            AddDraft(type, applied, applied.SelectMany(s => s.Transitions));
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// Draft statuses that stand for applied ones are written into them, so orders keep their status; new ones
        /// become applied. Orders of the applied statuses the draft removed move to the mapped draft status.
        /// </summary>
        public async Task ApplyDraft(int orderTypeId, StatusMappingItem[] statusMapping, bool doCheckHasOrders)
        {
            var type = await LoadTypeAsync(orderTypeId);
            var draft = type.Statuses.Where(s => s.IsDraft).ToList();
            var applied = type.Statuses.Where(s => !s.IsDraft).ToList();
            // Each draft status maps to the applied row it stands for, or to itself when it has no
            // matching AppliedStatusId. Example: applied 1 and 2, draft 10 pointing to 1 and new
            // draft 11 give 10→1 and 11→11.
            var targets = draft.ToDictionary(d => d, d => applied.FirstOrDefault(a => a.Id == d.AppliedStatusId) ?? d);
            // Applied statuses that no draft maps to are dropped; in the example, status 2.
            var removedIds = applied.Where(a => !targets.ContainsValue(a)).Select(a => a.Id).ToList();
            foreach (var order in await _context.Orders.Where(o => removedIds.Contains(o.StatusId)).ToListAsync())
            {
                // The mapping is found by the order's old status and names a draft status id; a
                // null statusMapping gives no mapping. In the example, 2→11 moves the order to
                // status 11 and 2→10 moves it to status 1.
                var newStatusId = statusMapping?.FirstOrDefault(m => m.StatusId == order.StatusId)?.NewStatusId;
                var newStatus = draft.FirstOrDefault(d => d.Id == newStatusId);
                // Without a mapping, doCheckHasOrders decides: true throws before
                // SaveChangesAsync, so this call stores nothing; false keeps the old status by
                // taking it off removedIds, so it stays applied and is copied into the new draft.
                if (newStatus != null)
                    order.StatusId = targets[newStatus].Id;
                else if (doCheckHasOrders)
                    throw new BusinesException("Orders of the removed statuses need a new status");
                else
                    removedIds.Remove(order.StatusId);
            }

            // The new transitions are built from the draft's transitions with both ends mapped
            // through targets, so they reference only rows that stay applied.
            var transitions = draft.SelectMany(d => d.Transitions)
                .Select(t => new OrderTransition { Name = t.Name, FromStatus = targets[t.FromStatus], ToStatus = targets[t.ToStatus] }).ToList();
            // Every transition of the type, applied and draft, is deleted; only the rebuilt list
            // is added back.
            _context.OrderTransitions.RemoveRange(type.Statuses.SelectMany(s => s.Transitions).ToList());
            // A draft standing for an applied status is written into that applied row and then
            // deleted, so orders that reference the applied Id keep it; a new draft status becomes
            // an applied row itself.
            foreach (var (status, target) in targets)
            {
                Copy(status, target);
                target.IsDraft = false;
                target.AppliedStatusId = null;
                if (target != status)
                    _context.OrderStatuses.Remove(status);
            }
            _context.OrderStatuses.RemoveRange(applied.Where(a => removedIds.Contains(a.Id)));
            _context.OrderTransitions.AddRange(transitions);
            // The fresh draft is copied from every surviving applied status: the targets, plus
            // statuses kept because their orders had no mapping. Union drops the duplicates.
            AddDraft(type, applied.Where(a => !removedIds.Contains(a.Id)).Union(targets.Values).ToList(), transitions);
            await _context.SaveChangesAsync();
        }

        public async Task<IEnumerable<OrderStatusDto>> GetWorkflowByTemplateId(int templateId)
        {
            return await GetWorkflowAsync(s => s.OrderTemplateId == templateId);
        }

        public async Task CopyWorkflowFromTemplate(int orderTypeId, int templateId)
        {
            var type = await LoadTypeAsync(orderTypeId);
            var template = await _context.OrderTemplates.Include(t => t.Statuses).ThenInclude(s => s.Transitions)
                .FirstOrDefaultAsync(t => t.Id == templateId) ?? throw new NotFoundEntityException("Workflow template is not found");
            // The template copies replace the draft and carry no AppliedStatusId, so the next
            // ApplyDraft treats every applied status as removed and needs a mapping for its
            // orders.
            _context.OrderStatuses.RemoveRange(type.Statuses.Where(s => s.IsDraft).ToList());
            foreach (var copy in CopyWorkflow(template.Statuses, template.Statuses.SelectMany(s => s.Transitions)).Values)
            {
                copy.IsDraft = true;
                type.Statuses.Add(copy);
            }
            await _context.SaveChangesAsync();
        }

        public async Task RemoveOrderTemplate(int templateId)
        {
            _context.OrderTemplates.Remove(await _context.OrderTemplates.FindAsync(templateId)
                ?? throw new NotFoundEntityException("Workflow template is not found"));
            await _context.SaveChangesAsync();
        }

        public async Task<OrderStatusDto> AddOrderStatus(int orderTypeId, OrderStatusDto status)
        {
            var type = await FindTypeAsync(orderTypeId);
            // A new status is always a draft with no AppliedStatusId, so applying the draft adds
            // it as a new applied status.
            var entity = new OrderStatus { OrderType = type, IsDraft = true };
            Copy(status, entity);
            _context.OrderStatuses.Add(entity);
            await _context.SaveChangesAsync();
            return ToDto(entity);
        }

        public async Task<OrderStatusDto> UpdateOrderStatus(int orderStatusId, OrderStatusDto status)
        {
            // Throws BusinesException for an applied status, so applied rows change only through
            // ApplyDraft.
            var entity = await FindDraftStatusAsync(orderStatusId);
            Copy(status, entity);
            await _context.SaveChangesAsync();
            return ToDto(entity);
        }

        public async Task RemoveOrderStatus(int orderStatusId)
        {
            _context.OrderStatuses.Remove(await FindDraftStatusAsync(orderStatusId));
            await _context.SaveChangesAsync();
        }

        public async Task<OrderTransitionDto> GetOrderTransition(int transitionId)
        {
            return ToDto(await _context.OrderTransitions.FindAsync(transitionId) ?? throw new NotFoundEntityException("Transition is not found"));
        }

        public async Task<OrderTransitionDto> AddOrderTransition(int orderStatusId, OrderTransitionDto transition)
        {
            // The source status must be a draft; ApplyAsync then requires the target to be a draft
            // status of the same order type.
            var entity = new OrderTransition { FromStatus = await FindDraftStatusAsync(orderStatusId) };
            await ApplyAsync(entity, transition);
            _context.OrderTransitions.Add(entity);
            await _context.SaveChangesAsync();
            return ToDto(entity);
        }

        public async Task<OrderTransitionDto> UpdateOrderTransition(int transitionId, OrderTransitionDto transition)
        {
            var entity = await FindDraftTransitionAsync(transitionId);
            await ApplyAsync(entity, transition);
            await _context.SaveChangesAsync();
            return ToDto(entity);
        }

        public async Task RemoveOrderTransition(int transitionId)
        {
            _context.OrderTransitions.Remove(await FindDraftTransitionAsync(transitionId));
            await _context.SaveChangesAsync();
        }

        private async Task<OrderType> FindTypeAsync(int id)
        {
            return await _context.OrderTypes.FindAsync(id) ?? throw new NotFoundEntityException("Order type is not found");
        }

        private async Task<OrderType> LoadTypeAsync(int id)
        {
            // Statuses are loaded with their transitions because ApplyDraft, ClearDraft and the
            // copy methods read both in memory.
            return await _context.OrderTypes.Include(t => t.Statuses).ThenInclude(s => s.Transitions).FirstOrDefaultAsync(t => t.Id == id)
                ?? throw new NotFoundEntityException("Order type is not found");
        }

        private async Task<OrderStatus> FindDraftStatusAsync(int id)
        {
            var status = await _context.OrderStatuses.FindAsync(id) ?? throw new NotFoundEntityException("Order status is not found");
            return status.IsDraft ? status : throw new BusinesException("Only the draft workflow can be changed");
        }

        private async Task<OrderTransition> FindDraftTransitionAsync(int id)
        {
            // FromStatus is included because the draft check reads it.
            var transition = await _context.OrderTransitions.Include(t => t.FromStatus).FirstOrDefaultAsync(t => t.Id == id)
                ?? throw new NotFoundEntityException("Transition is not found");
            return transition.FromStatus.IsDraft ? transition : throw new BusinesException("Only the draft workflow can be changed");
        }

        private async Task ApplyAsync(OrderType type, OrderTypeDto dto)
        {
            // Names are unique per project among non-removed types, excluding the type itself, so
            // saving an unchanged name passes.
            if (await _context.OrderTypes.AnyAsync(t => t.ProjectId == type.ProjectId && t.Id != type.Id && !t.IsRemoved && t.Name == dto.Name))
                throw new BusinesException("Order type with this name already exists");
            type.Name = dto.Name;
            type.Color = dto.Color;
            type.IsEnabled = dto.IsEnabled;
        }

        private async Task ApplyAsync(OrderTransition transition, OrderTransitionDto dto)
        {
            var from = transition.FromStatus;
            // Only draft statuses of the source's order type are searched, so a transition cannot
            // link the draft to applied rows or to another type. A missing match throws.
            transition.ToStatus = await _context.OrderStatuses.FirstOrDefaultAsync(s => s.Id == dto.ToStatusId && s.IsDraft && s.OrderTypeId == from.OrderTypeId)
                ?? throw new NotFoundEntityException("Order status is not found");
            transition.Name = dto.Name;
        }

        private async Task<List<OrderStatusDto>> GetWorkflowAsync(Expression<Func<OrderStatus, bool>> filter)
        {
            var statuses = await _context.OrderStatuses.Include(s => s.Transitions).Where(filter).OrderBy(s => s.Id).ToListAsync();
            // ToDto reads Transitions, which the Include above loads.
            return statuses.Select(ToDto).ToList();
        }

        private static void AddDraft(OrderType type, List<OrderStatus> applied, IEnumerable<OrderTransition> transitions)
        {
            // Each copy records the id of the applied status it came from, and ApplyDraft's
            // targets map follows that id.
            foreach (var (status, copy) in CopyWorkflow(applied, transitions))
            {
                copy.IsDraft = true;
                copy.AppliedStatusId = status.Id;
                type.Statuses.Add(copy);
            }
        }

        private static Dictionary<OrderStatus, OrderStatus> CopyWorkflow(IEnumerable<OrderStatus> statuses, IEnumerable<OrderTransition> transitions)
        {
            // The map is keyed by the source statuses, and each transition looks up both of its
            // ends. A transition whose end is not among the given statuses throws
            // KeyNotFoundException.
            var copies = statuses.ToDictionary(s => s, s => Copy(s, new OrderStatus()));
            foreach (var transition in transitions.ToList())
                copies[transition.FromStatus].Transitions.Add(new OrderTransition { Name = transition.Name, ToStatus = copies[transition.ToStatus] });
            return copies;
        }

        /// <summary>
        /// Copies the display and role fields only; Id, IsDraft, the owner and the transitions are
        /// left to the caller.
        /// </summary>
        private static OrderStatus Copy(OrderStatus from, OrderStatus to)
        {
            to.Name = from.Name;
            to.Description = from.Description;
            to.Color = from.Color;
            to.IsInitial = from.IsInitial;
            to.IsFinal = from.IsFinal;
            return to;
        }

        private static void Copy(OrderStatusDto from, OrderStatus to)
        {
            to.Name = from.Name;
            to.Description = from.Description;
            to.Color = from.Color;
            to.IsInitial = from.IsInitial;
            to.IsFinal = from.IsFinal;
        }

        private static OrderTypeDto ToDto(OrderType t) => new OrderTypeDto
        {
            Id = t.Id, Name = t.Name, Color = t.Color, IsEnabled = t.IsEnabled, IsRemoved = t.IsRemoved, ObjTemplateId = t.ObjTemplateId
        };

        private static OrderStatusDto ToDto(OrderStatus s) => new OrderStatusDto
        {
            Id = s.Id,
            Name = s.Name,
            Description = s.Description,
            Color = s.Color,
            IsInitial = s.IsInitial,
            IsFinal = s.IsFinal,
            Transitions = s.Transitions.Select(ToDto).ToList()
        };

        private static OrderTransitionDto ToDto(OrderTransition t) => new OrderTransitionDto
        {
            Id = t.Id, Name = t.Name, FromStatusId = t.FromStatusId, ToStatusId = t.ToStatusId
        };
    }
}
