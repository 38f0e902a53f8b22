namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Reporting
{
    public class CompletedOrderReportItem
    {
    }

    public class OrderByProjectReportItem
    {
    }

    public class TeamWorkloadReportItem
    {
    }

    public class DueDatesGroupByProjectReportItem
    {
    }

    public class OrderByOrderTypeReportItem
    {
    }
}
