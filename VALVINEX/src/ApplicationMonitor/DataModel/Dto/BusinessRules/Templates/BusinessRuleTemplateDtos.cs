using System.Collections.Generic;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.BusinessRules.Templates
{
    public class CreateBusinessRuleTemplateDto
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public int[] BusinessRuleIds { get; set; }
    }

    public class BusinessRuleTemplateDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public List<BusinessRuleDetailedDto> Rules { get; set; }
    }

    /// <summary>
    /// Names of the rules added to the project, and of those skipped: the project already has a rule of that name
    /// or lacks an order type the rule names.
    /// </summary>
    public class ApplyBusinessRulesTemplateResult
    {
        public List<string> Added { get; set; } = new List<string>();
        public List<string> Skipped { get; set; } = new List<string>();
    }
}
