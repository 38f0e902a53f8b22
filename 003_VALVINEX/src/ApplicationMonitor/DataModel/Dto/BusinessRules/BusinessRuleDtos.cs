namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.BusinessRules
{
    public class BusinessRuleListItemDto
    {
    }

    public class BusinessRuleDetailedDto
    {
    }

    public class OrderRuleExecutionResultDto
    {
    }
}
