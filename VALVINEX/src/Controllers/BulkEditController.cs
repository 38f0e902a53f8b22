using System.Collections.Generic;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.BusinessRules;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using VALVINEX.Utils;

namespace VALVINEX.Controllers
{
    /// <summary>
    /// Bulk edit controller.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(Roles = "Administrator")]
    [AddHeader("Content-Security-Policy", "default-src 'none'")]
    public class BulkEditController : ControllerBase
    {
        /// <summary>
        /// Injected per request by the container; this controller only reads the services, it does
        /// not dispose them.
        /// </summary>
        private readonly IUserService _userService;
        private readonly IBusinessRuleService _businessRuleService;
        private readonly IBulkEditService _bulkEditService;
        private readonly IOrderService _orderService;

        /// <summary>
        /// Constructors.
        /// </summary>
        /// <param name="userService">UserService</param>
        /// <param name="businessRuleService">BusinessRuleService</param>
        /// <param name="bulkEditService">BulkEditService</param>
        /// <param name="orderService">OrderService</param>
        public BulkEditController(IUserService userService,
            IBusinessRuleService businessRuleService,
            IBulkEditService bulkEditService,
            IOrderService orderService)
        {
            _userService = userService;
            _businessRuleService = businessRuleService;
            _bulkEditService = bulkEditService;
            _orderService = orderService;
        }

        /// <summary>
        /// Gets list of possible attributes for given orders.
        /// </summary>
        /// <param name="ordersIds">Array of orders ids</param>
        [HttpPost]
        [Route("attributes")]
        public async Task<List<AttributeDto>> GetOrdersAttributes(int[] ordersIds)
        {
            // Attribute list is computed for the posted set of orders; the ids come from the
            // request body, not the route.
            return await _businessRuleService.GetOrdersAttributesAsync(ordersIds);
        }
        /// <summary>
        /// Gets all possible values for certain attribute.
        /// </summary>
        /// <param name="orderIds">Ids of existed orders(TabOrder.PkeyOrderNumber)</param>
        /// <param name="attributeName">Name of order attribute</param>
        /// <param name="attributeType">Type of attribute</param>
        /// <returns>List of possible values</returns>
        [HttpPost]
        [Route("attribute/values")]
        public async Task<List<StringItemWithRemoved>> GetOrdersAttributeValues(int[] orderIds, string attributeName, int attributeType)
        {
            // Values are gathered across all the given orders; attributeName and attributeType
            // arrive from the query string, orderIds from the body.
            return await _businessRuleService.GetOrdersAttributeValuesAsync(orderIds, attributeName, attributeType);
        }

        /// <summary>
        /// Get list of available statuses for given orders
        /// </summary>
        /// <param name="orderIds">Ids of existed orders(TabOrder.PkeyOrderNumber)</param>
        /// <returns>Order statuses list.</returns>
        [HttpPost]
        [Route("statuses")]
        public async Task<List<StringItemWithRemoved>> GetOrdersStatuses(int[] orderIds)
        {
            // Statuses are looked up for the posted orders only, unlike the project-wide lookup in
            // BusinessRuleController.
            return await _businessRuleService.GetOrdersStatusesAsync(orderIds);
        }

        /// <summary>
        /// Get list of users for given orders
        /// </summary>
        /// <param name="orderIds">Ids of existed orders(TabOrder.PkeyOrderNumber)</param>
        /// <returns>Users list.</returns>
        [HttpPost]
        [Route("users")]
        public async Task<List<ListItemWithRemoved>> GetOrdersUsers(int[] orderIds)
        {
            // Users are looked up for the posted orders only, unlike the project-wide lookup in
            // BusinessRuleController.
            return await _businessRuleService.GetOrdersUsersAsync(orderIds);
        }

        /// <summary>
        /// Executes bulk operation with orders.
        /// </summary>
        [HttpPost]
        [Route("execute")]
        public async Task<List<BulkEditOrderExecutionResultDto>> ExecuteBulkOperationAsync(BulkEditActionDto actionDto, CancellationToken token)
        {
            // The "id" claim is passed on as the user name; FindFirstValue returns null when the
            // claim is absent, and that null is forwarded unchanged.
            var userName = HttpContext.User.FindFirstValue("id");
            return await _bulkEditService.ExecuteBulkOperationAsync(actionDto, userName, token);
        }
    }
}
