/*
 * Declares the business-rule operations. It reads attributes, values, statuses, order types and
 * users, either for a set of orders or for a whole project. It creates, loads, updates, disables
 * and deletes rules, and runs a rule on all suitable orders or on one order. It also reads run
 * history, and lists, creates, removes and applies rule templates.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.BusinessRules;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.BusinessRules.Templates;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.BusinessRules;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces
{
    public interface IBusinessRuleService
    {
        /// <summary>
        /// The methods named for Orders take an array of order ids, while the matching Order
        /// methods below take a project id. Each pair returns the same item type.
        /// </summary>
        Task<List<AttributeDto>> GetOrdersAttributesAsync(int[] orderIds);
        Task<List<StringItemWithRemoved>> GetOrdersAttributeValuesAsync(int[] orderIds, string attributeName, int attributeType);
        Task<List<StringItemWithRemoved>> GetOrdersStatusesAsync(int[] orderIds);
        Task<List<ListItemWithRemoved>> GetOrdersUsersAsync(int[] orderIds);
        /// <summary>
        /// Methods identify the caller in different ways: a login string for listing and creating,
        /// an int userId for disabling, running and updating, and no caller at all for deleting.
        /// </summary>
        Task<IEnumerable<BusinessRuleListItemDto>> GetProjectBusinessRulesAsync(int projectId, string login);
        Task<BusinessRuleDetailedDto> CreateBusinessRuleAsync(int projectId, BusinessRuleDetailedDto rule, string login, CancellationToken cancellationToken);
        Task<BusinessRuleDetailedDto> LoadBusinessRuleDetailedDtoAsync(int businessRuleId, CancellationToken cancellationToken);
        Task DisableBusinessRuleAsync(int businessRuleId, bool disable, int userId);
        /// <summary>
        /// This returns a list of per-order results, while ExecuteBusinessRuleByOrderIdAsync
        /// returns only the result type for its one order.
        /// </summary>
        Task<List<OrderRuleExecutionResultDto>> ExecuteBusinessRuleAsync(int businessRuleId, int userId, CancellationToken cancellationToken);
        Task<OrderRuleExecutionResultType> ExecuteBusinessRuleByOrderIdAsync(int businessRuleId, int userId, int orderId, CancellationToken cancellationToken);
        Task<List<int>> GetBusinessRuleSuitableOrdersAsync(int businessRuleId, int userId, CancellationToken cancellationToken);
        Task DeleteBusinessRuleAsync(int businessRuleId);
        Task<BusinessRuleDetailedDto> UpdateBusinessRuleAsync(int businessRuleId, BusinessRuleDetailedDto rule, int userId, CancellationToken cancellationToken);
        Task<List<AttributeDto>> GetOrderAttributesAsync(int projectId);
        Task<List<StringItemWithRemoved>> GetOrderAttributeValuesAsync(int projectId, string attributeName, int attributeType);
        Task<List<StringItemWithRemoved>> GetOrderStatusesAsync(int projectId);
        Task<List<ListItemWithRemoved>> GetOrderTypesAsync(int projectId);
        Task<List<ListItemWithRemoved>> GetUsersAsync(int projectId);
        /// <summary>
        /// Looks up a rule by name within one project and returns it as a ListItem.
        /// </summary>
        Task<ListItem> FindBusinessRuleAsync(int projectId, string name);
        Task<BusinessRuleRunHistoryDto> GetBusinessRuleHistoryAsync(int ruleId, DateTime? fromDate, DateTime? toDate);
        Task<IEnumerable<OrderRunHistoryItem>> GetAffectedOrdersAsync(string runId);
        Task<IEnumerable<ListItem>> GetTemplateListAsync();
        Task CreateTemplateAsync(CreateBusinessRuleTemplateDto dto);
        Task<BusinessRuleTemplateDto> GetTemplateAsync(int templateId);
        Task RemoveTemplateAsync(int templateId);
        /// <summary>
        /// Takes several template ids in one call and returns one combined result.
        /// </summary>
        Task<ApplyBusinessRulesTemplateResult> ApplyBusinessRulesFromTemplateAsync(int projectId, int[] businessRuleTemplateIds);
    }
}
