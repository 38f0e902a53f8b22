using System.Collections.Generic;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.BusinessRules;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.BusinessRules.Conditions
{
    public static class SlaConditionConst
    {
        /// <summary>
        /// Added to a SlaState value to give the id of its SLA condition, so those ids stay apart from
        /// attribute ids.
        /// </summary>
        public const int SlaStatePrefix = 1000;

        public static List<AttributeDto> ConditionAttributes = new List<AttributeDto>();
    }
}
