using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.BusinessRules;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Order;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.BusinessRules;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.BusinessRules.Conditions;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Helpers;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using VALVINEX.Utils;

namespace VALVINEX.Controllers
{
	/// <summary>
	/// Every action needs the Administrator role, and each response gets a Content-Security-Policy
	/// of default-src 'none', as in the other controllers here.
	/// </summary>
	[Route("api/[controller]")]
	[ApiController]
	[Authorize(Roles = "Administrator")]
	[AddHeader("Content-Security-Policy", "default-src 'none'")]
	public class BusinessRuleController : ControllerBase
    {
        private readonly IUserService _userService;
		private readonly IBusinessRuleService _businessRuleService;
		private readonly IEmailTemplatesService _emailTemplatesService;
        private readonly IOrderService _orderService;

        public BusinessRuleController(
			IUserService userService,
			IBusinessRuleService businessRuleService,
			IEmailTemplatesService emailTemplatesService,
			IOrderService orderService)
        {
            _userService = userService;
            _businessRuleService = businessRuleService;
			_emailTemplatesService = emailTemplatesService;
			_orderService = orderService;
        }

        /// <summary>
        /// Exposes the injected service so other code can reach it without going through an action.
        /// </summary>
        public IBusinessRuleService BusinessRuleService => _businessRuleService;

        /// <summary>
        /// Gets the business rule settings from database by id.
        /// </summary>
        /// <param name="businessRuleId">Id of business rule to load</param>
        /// <returns>Business rule</returns>
        [HttpGet]
        [Route("{businessRuleId}")]
		public async Task<BusinessRuleDetailedDto> GetBusinessRule(int businessRuleId, CancellationToken cancellationToken)
        {
			return await _businessRuleService.LoadBusinessRuleDetailedDtoAsync(businessRuleId, cancellationToken);
        }
        
        /// <summary>
        /// Disables specified rule.
        /// </summary>
        /// <param name="businessRuleId">Id of business rule to disable.</param>
        [HttpPost]
        [Route("{businessRuleId}/disable")]
        public async Task DisableBusinessRule(int businessRuleId)
        {
            // The "id" claim is resolved to a numeric user id before the call, because the service
            // records who made the change by id, not by claim value.
            string modifiedBy = HttpContext.User.FindFirstValue("id");
            int userId = await _userService.GetUserIdAsync(modifiedBy);
            // Disable and enable share one service call; true disables the rule and false enables
            // it.
            await _businessRuleService.DisableBusinessRuleAsync(businessRuleId, true, userId);
        }

		/// <summary>
		/// Executes business rule.
		/// </summary>
		/// <param name="businessRuleId">Id of business rule to execute.</param>
		/// <param name="cancellationToken">Operation cancellation token</param>
		[HttpPost]
		[Route("{businessRuleId}/execute")]
		public async Task<List<OrderRuleExecutionResultDto>> ExecuteBusinessRule(int businessRuleId, CancellationToken cancellationToken)
		{
			// The numeric user id is passed to the service together with the cancellation token,
			// so an aborted request can stop a long run across many orders.
			string userName = HttpContext.User.FindFirstValue("id");
			int userId = await _userService.GetUserIdAsync(userName);
			return await _businessRuleService.ExecuteBusinessRuleAsync(businessRuleId, userId, cancellationToken);
		}

		/// <summary>
		/// Executes business rule on specified order.
		/// </summary>
		/// <param name="businessRuleId">Id of business rule to execute.</param>
		/// <param name="orderId">Id of order where rule should be applied.</param>
		/// <param name="cancellationToken">Operation cancellation token</param>
		[HttpPost]
		[Route("{businessRuleId}/executebyorderid/{orderId}")]
		public async Task<OrderRuleExecutionResultType> ExecuteBusinessRuleByOrderId(int businessRuleId, int orderId, CancellationToken cancellationToken)
		{
			// Runs the rule against one order only and returns just the result type, not a
			// per-order list.
			string userName = HttpContext.User.FindFirstValue("id");
			int userId = await _userService.GetUserIdAsync(userName);
			return await _businessRuleService.ExecuteBusinessRuleByOrderIdAsync(businessRuleId, userId, orderId, cancellationToken);
		}

        /// <summary>
        /// Returns orders the rule would match for the calling user. Ids are first resolved by the
        /// rule service, then expanded to list items scoped to the same user name.
        /// </summary>
        [HttpGet]
        [Route("{businessRuleId}/suitableorders")]
        public async Task<List<OrderListItem>> GetBusinessRuleSuitableOrders(int businessRuleId, CancellationToken cancellationToken)
        {
            string userName = HttpContext.User.FindFirstValue("id");
            int userId = await _userService.GetUserIdAsync(userName);
            List<int> suitableOrderIds = await _businessRuleService.GetBusinessRuleSuitableOrdersAsync(businessRuleId, userId, cancellationToken);
            // The user name, not the numeric id, is passed here, so both the claim value and the
            // resolved id must refer to the same user.
            return await _orderService.GetOrdersItemsAsync(suitableOrderIds.ToArray(), userName, cancellationToken);
        }

		/// <summary>
		/// Enables specified rule.
		/// </summary>
		/// <param name="businessRuleId">Id of business rule to enable.</param>
		[HttpPost]
        [Route("{businessRuleId}/enable")]
        public async Task EnableBusinessRule(int businessRuleId)
        {
            string modifiedBy = HttpContext.User.FindFirstValue("id");
	        int userId = await _userService.GetUserIdAsync(modifiedBy);
	        // Passing false to DisableBusinessRuleAsync re-enables the rule.
	        await _businessRuleService.DisableBusinessRuleAsync(businessRuleId, false, userId);
        }

        /// <summary>
        /// Deletes business rule from database.
        /// </summary>
        /// <param name="businessRuleId">Id of business rule to delete</param>
        [HttpDelete]
        [Route("{businessRuleId}")]
        public async Task DeleteBusinessRule(int businessRuleId)
        {
            // No user id is resolved here, so the delete call is made without recording who
            // deleted the rule.
            await _businessRuleService.DeleteBusinessRuleAsync(businessRuleId);
        }

        /// <summary>
        /// Updates business rule settings in database.
        /// </summary>
        /// <param name="businessRuleId">Id of business rule to save</param>
        /// <param name="ruleDto">DTO with business rule settings to save</param>
        /// <param name="cancellationToken">Cancellation token for processing</param>
        /// <returns>Updated business rule</returns>
        [HttpPut]
        [Route("{businessRuleId}")]
		public async Task<BusinessRuleDetailedDto> UpdateBusinessRule(int businessRuleId, BusinessRuleDetailedDto ruleDto, CancellationToken cancellationToken)
        {
			// The id in the route is passed separately from ruleDto, so the service decides which
			// of the two identifies the rule.
			string modifiedBy = HttpContext.User.FindFirstValue("id");
			int userId = await _userService.GetUserIdAsync(modifiedBy);
            return await _businessRuleService.UpdateBusinessRuleAsync(businessRuleId, ruleDto, userId, cancellationToken);
        }

		/// <summary>
		/// Gets the list of available order attributes for business rules.
		/// </summary>
		/// <param name="projectId">Id of project.</param>
		/// <returns>List of all atribute names.</returns>
		[HttpGet]
        [Route("project/{projectId}/attributes")]
		public async Task<List<AttributeDto>> GetOrderAttributes(int projectId)
		{
			return await _businessRuleService.GetOrderAttributesAsync(projectId);
		}
		
		/// <summary>
		/// Gets all possible values for certain attribute.
		/// </summary>
		/// <param name="projectId">Id of project.</param>
		/// <param name="attributeName">Name of order attribute</param>
		/// <param name="attributeType">Type of attribute</param>
		/// <returns>List of possible values</returns>
		[HttpGet]
        [Route("project/{projectId}/attribute/values")]
		public async Task<List<StringItemWithRemoved>> GetOrderAttributeValues(int projectId, string attributeName, int attributeType)
		{
			return await _businessRuleService.GetOrderAttributeValuesAsync(projectId, attributeName, attributeType);
		}

		/// <summary>
		/// Get list of avaible statuses for business rules
		/// </summary>
		/// <param name="projectId">Id of project.</param>
		/// <returns>Status dictionary [Code - Description].</returns>
		[HttpGet]
        [Route("project/{projectId}/statuses")]
		public async Task<List<StringItemWithRemoved>> GetOrderStatuses(int projectId)
		{
			return await _businessRuleService.GetOrderStatusesAsync(projectId);
		}

        /// <summary>
		/// Get list of all available order tpes
		/// </summary>
		/// <param name="projectId">Id of project.</param>
		/// <returns>List of available order types</returns>
		[HttpGet]
        [Route("project/{projectId}/types")]
		public async Task<List<ListItemWithRemoved>> GetOrderTypes(int projectId)
		{
			return await _businessRuleService.GetOrderTypesAsync(projectId);
		}

		/// <summary>
		/// Get all users related to specified project.
		/// </summary>
		/// <param name="projectId">Id of project.</param>
		[HttpGet]
        [Route("project/{projectId}/users")]
		public async Task<List<ListItemWithRemoved>> GetUsers(int projectId)
		{
			return await _businessRuleService.GetUsersAsync(projectId);
		}

		/// <summary>
		/// Get InApp notifications HTML template.
		/// </summary>
		/// <returns>InApp notifications HTML template.</returns>
		[HttpGet]
        [Route("inappnotificationtemplate")]
		public async Task<string> GetInAppNotificationTemplate()
		{
			return await _emailTemplatesService.GetInAppNotificationTemplateAsync();
		}

		/// <summary>
		/// Get Email notifications subject template.
		/// </summary>
		/// <returns>Email notifications subject template.</returns>
		[HttpGet]
        [Route("emailnotificationtemplate")]
		public async Task<EmailTemplateDto> GetEmailNotificationTemplate()
		{
			string subject = await _emailTemplatesService.GetBusinessRuleEmailSubjectTemplateAsync();
			string body = await _emailTemplatesService.GetBusinessRuleEmailBodyTemplateAsync();
			return new EmailTemplateDto { Subject = subject, Body = body };
		}
		
		/// <summary>
		/// Looks up a rule by name within a project; name comes from the query string and may be
		/// null.
		/// </summary>
		[HttpGet]
        [Route("{projectId}/find")]
		public async Task<ListItem> FindBusinessRule(int projectId, string name)
        {
            return await _businessRuleService.FindBusinessRuleAsync(projectId, name);
        }

		/// <summary>
		/// Both dates are optional query values; a missing bound is passed on as null.
		/// </summary>
		[HttpGet]
        [Route("{ruleId}/history")]
		public async Task<BusinessRuleRunHistoryDto> GetBusinessRuleHistoryAsync(int ruleId, DateTime? fromDate, DateTime? toDate)
        {
            return await _businessRuleService.GetBusinessRuleHistoryAsync(ruleId, fromDate, toDate);
        }

		/// <summary>
		/// runId is a string taken from the query, as returned by the history endpoint.
		/// </summary>
		[HttpGet]
        [Route("affectedorders")]
		public async Task<IEnumerable<OrderRunHistoryItem>> GetAffectedOrdersAsync(string runId)
        {
            return await _businessRuleService.GetAffectedOrdersAsync(runId);
        }

        [HttpGet]
        [Route("sla/states")]
        public List<ListItem> GetSlaStates()
        {
            // Each SlaState value is shifted by SlaConditionConst.SlaStatePrefix, so a state with
            // value 2 is listed as 2 + SlaStatePrefix. Conditions that read these ids must
            // subtract the same prefix to recover the enum value.
            return Enum.GetValues(typeof(Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.SlaState)).OfType<Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.SlaState>().Select(e => new ListItem((int)e + SlaConditionConst.SlaStatePrefix, EnumHelper.GetEnumDescription(e))).ToList();
        }

        [HttpGet]
        [Route("sla/attributes")]
        public List<AttributeDto> GetSlaAttributes()
        {
            // Returns the shared static list itself, so callers must not change it.
            return SlaConditionConst.ConditionAttributes;
        }
	}
}
