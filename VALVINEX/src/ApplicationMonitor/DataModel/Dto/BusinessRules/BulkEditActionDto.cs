/*
 * Request to apply the same actions to every listed order, plus the result type returned per
 * order.
 */
using System.Collections.Generic;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.BusinessRules
{
    public class BulkEditActionDto
    {
        public int[] OrderIds { get; set; }
        /// <summary>
        /// Starts as an empty list, so a request without actions can still be looped over safely.
        /// </summary>
        public List<BusinessRuleActionDto> Actions { get; set; } = new List<BusinessRuleActionDto>();
    }

    public class BulkEditOrderExecutionResultDto : OrderRuleExecutionResultDto
    {
    }
}
