/*
 * Records for rules, templates and runs, linked by ids into a tree: BusinessRuleTemplate.Rules
 * holds rules, BusinessRule.Runs holds runs, and BusinessRuleRun.Orders holds per-order rows. Each
 * run stores when it happened and who ran it. Each run-order row keeps the order id, its Number, a
 * result type and a message.
 */
using System;
using System.Collections.Generic;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.BusinessRules
{
    /// <summary>
    /// A rule of a project, or a copy kept in a template (TemplateId set, no project). Conditions and Actions hold
    /// the rule's BusinessRuleConditionDto and BusinessRuleActionDto lists as JSON.
    /// </summary>
    public class BusinessRule
    {
        public int Id { get; set; }
        public int? ProjectId { get; set; }
        public int? TemplateId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsDisabled { get; set; }
        public string Conditions { get; set; }
        public string Actions { get; set; }
        public DateTime? Modified { get; set; }
        public int? ModifiedById { get; set; }
        public Person ModifiedBy { get; set; }
        /// <summary>
        /// Every collection here starts as an empty list, so code can add to Runs or Orders on a
        /// new object without a null check.
        /// </summary>
        public ICollection<BusinessRuleRun> Runs { get; set; } = new List<BusinessRuleRun>();
    }

    public class BusinessRuleTemplate
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public ICollection<BusinessRule> Rules { get; set; } = new List<BusinessRule>();
    }

    public class BusinessRuleRun
    {
        public int Id { get; set; }
        /// <summary>
        /// RunId is a string key separate from the int Id.
        /// IBusinessRuleService.GetAffectedOrdersAsync takes a string runId.
        /// </summary>
        public string RunId { get; set; }
        public int BusinessRuleId { get; set; }
        public DateTime Date { get; set; }
        /// <summary>
        /// UserId is nullable, so a run can be stored with no user.
        /// </summary>
        public int? UserId { get; set; }
        public Person User { get; set; }
        public ICollection<BusinessRuleRunOrder> Orders { get; set; } = new List<BusinessRuleRunOrder>();
    }

    public class BusinessRuleRunOrder
    {
        public int Id { get; set; }
        public int BusinessRuleRunId { get; set; }
        public int OrderId { get; set; }
        /// <summary>
        /// There is no TabOrder navigation here. Number is kept as a plain value beside OrderId.
        /// </summary>
        public int Number { get; set; }
        public OrderRuleExecutionResultType Result { get; set; }
        public string Message { get; set; }
    }
}
