namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Reporting
{
    public class ReportingSlaComplianceByProject
    {
    }

    public class SlaTimeLeftByProject
    {
    }

    public class SlaTargetDateGroupByProject
    {
    }
}
