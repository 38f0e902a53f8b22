/*
 * Run history of one business rule: for each run its id, time, user, order count and failure
 * count. OrderRunHistoryItem is the per-order result of a run.
 */
using System;
using System.Collections.Generic;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.BusinessRules
{
    public class BusinessRuleRunHistoryDto
    {
        public int RuleId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Runs has no initializer, so it is null until it is set.
        /// </summary>
        public List<BusinessRuleRunItem> Runs { get; set; }
    }

    public class BusinessRuleRunItem
    {
        public string RunId { get; set; }
        public DateTime Date { get; set; }
        public string User { get; set; }
        public int OrdersCount { get; set; }
        public int FailedCount { get; set; }
    }

    public class OrderRunHistoryItem : OrderRuleExecutionResultDto
    {
    }
}
