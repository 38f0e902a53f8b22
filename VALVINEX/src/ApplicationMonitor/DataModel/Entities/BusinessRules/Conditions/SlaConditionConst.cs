using System.Collections.Generic;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.BusinessRules;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.BusinessRules.Conditions
{
    public static class SlaConditionConst
    {
        /// <summary>
        /// Added to a SlaState value to give the id of its SLA condition, so those ids stay apart from
        /// attribute ids.
        /// </summary>
        public const int SlaStatePrefix = 1000;

        /// <summary>
        /// What an SlaState condition tests: the order's SLA state, whose values are the ids GET sla/states lists.
        /// </summary>
        public static List<AttributeDto> ConditionAttributes = new List<AttributeDto>
        {
            new AttributeDto { Name = "SlaState", DisplayName = "SLA state", Type = AttributeType.List }
        };
    }
}
