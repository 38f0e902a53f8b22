/*
 * Row shapes for dashboard charts, each a grouping key (a date, a project, an engineer, a project
 * with a date, or an order type) plus a Count. IDashboardService returns them from
 * GetCompletedOrders, GetOrdersGroupByProject, GetTeamWorkload, GetOrdersByDueDates and
 * GetOrderCountGroupByOrderType.
 */
using System;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Reporting
{
    public class CompletedOrderReportItem
    {
        public DateTime Date { get; set; }
        public int Count { get; set; }
    }

    public class OrderByProjectReportItem
    {
        public int ProjectId { get; set; }
        public string Project { get; set; }
        public int Count { get; set; }
    }

    public class TeamWorkloadReportItem
    {
        public int EngineerId { get; set; }
        public string Engineer { get; set; }
        public int Count { get; set; }
    }

    public class DueDatesGroupByProjectReportItem
    {
        public int ProjectId { get; set; }
        public string Project { get; set; }
        public DateTime Date { get; set; }
        public int Count { get; set; }
    }

    public class OrderByOrderTypeReportItem
    {
        public int OrderTypeId { get; set; }
        public string OrderType { get; set; }
        public int Count { get; set; }
    }
}
