using System;
using System.Collections.Generic;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.BusinessRules;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.BusinessRules
{
    public class BusinessRuleListItemDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsDisabled { get; set; }
        public DateTime? Modified { get; set; }
        public string ModifiedBy { get; set; }
        public DateTime? LastRun { get; set; }
    }

    /// <summary>
    /// An order matches the rule when it meets every condition; the actions then run on it in their order.
    /// </summary>
    public class BusinessRuleDetailedDto : BusinessRuleListItemDto
    {
        public int? ProjectId { get; set; }
        public List<BusinessRuleConditionDto> Conditions { get; set; } = new List<BusinessRuleConditionDto>();
        public List<BusinessRuleActionDto> Actions { get; set; } = new List<BusinessRuleActionDto>();
    }

    /// <summary>
    /// Values: order type ids (names in a template), status names, attribute values (a user attribute holds the
    /// user's id) or SLA state ids (SlaState + SlaConditionConst.SlaStatePrefix). Attribute names the attribute of an
    /// Attribute condition.
    /// </summary>
    public class BusinessRuleConditionDto
    {
        public BusinessRuleConditionType Type { get; set; }
        public string Attribute { get; set; }
        public ConditionOperator Operator { get; set; }
        public List<string> Values { get; set; } = new List<string>();
    }

    /// <summary>
    /// SetStatus: Value is the status name. SetAttribute: Value is the new value of Attribute (empty clears it).
    /// Notifications go to UserIds and to the user the order's Attribute names; Subject and Body are templates,
    /// the default ones when empty.
    /// </summary>
    public class BusinessRuleActionDto
    {
        public BusinessRuleActionType Type { get; set; }
        public string Attribute { get; set; }
        public string Value { get; set; }
        public List<int> UserIds { get; set; } = new List<int>();
        public string Subject { get; set; }
        public string Body { get; set; }
    }

    public class OrderRuleExecutionResultDto
    {
        public int OrderId { get; set; }
        public int Number { get; set; }
        public OrderRuleExecutionResultType Result { get; set; }
        public string Message { get; set; }
    }
}
