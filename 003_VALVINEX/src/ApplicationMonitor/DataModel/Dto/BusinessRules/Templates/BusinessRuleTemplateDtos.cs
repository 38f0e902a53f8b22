namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.BusinessRules.Templates
{
    public class CreateBusinessRuleTemplateDto
    {
    }

    public class BusinessRuleTemplateDto
    {
    }

    public class ApplyBusinessRulesTemplateResult
    {
    }
}
