namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.BusinessRules
{
    public enum OrderRuleExecutionResultType
    {
    }
}
