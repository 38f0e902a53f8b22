namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.BusinessRules
{
    public class BusinessRuleRunHistoryDto
    {
    }

    public class OrderRunHistoryItem
    {
    }
}
