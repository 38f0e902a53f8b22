using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Export;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Reporting;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Reporting.Export;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Linq;
using VALVINEX.Utils;

namespace VALVINEX.Controllers
{
    /// <summary>
    /// The class-level policy applies to every action, so each action requires both the OrderModule
    /// policy and one of the three roles. An action-level Authorize with narrower roles is an added
    /// requirement on top of this, so Customer is excluded wherever an action names only
    /// Administrator and Engineer.
    /// </summary>
    [ApiExplorerSettings(IgnoreApi = false)]
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(Roles="Administrator,Engineer,Customer", Policy="OrderModule")]
    [AddHeader("Content-Security-Policy", "default-src 'none'")]
    public class DashboardController : ControllerBase
    {
        private readonly IDashboardService _dashboardService;
        private readonly IExportService exportService;
        public DashboardController(IDashboardService dashboardService, IExportService exportService)
        {
            _dashboardService = dashboardService;
            this.exportService = exportService;
        }

        /// <summary>
        /// Retrieves finished orders
        /// </summary>
        /// <param name="companyId">Identifier of company items should be filtered by</param>
        /// <param name="projectId">Identifier of project from which you want to get data from. Optional</param>
        /// <param name="fromDate">Start of date range</param>
        /// <param name="toDate">End of date range</param>
        [HttpGet]
        [Route("completed")]
        public async Task<IEnumerable<CompletedOrderReportItem>> GetCompletedOrders(
            int? companyId, 
            int? projectId,
            DateTime? fromDate, 
            DateTime? toDate,
            CancellationToken cancellationToken)
        {
            // The user id comes from the "id" claim and is passed to the service on every call.
            // Any scoping of results to what this user may see is left to the service.
            // FindFirstValue returns null when the claim is absent.
            var userId = HttpContext.User.FindFirstValue("id");
            return await _dashboardService.GetCompletedOrders(userId, companyId, projectId, fromDate, toDate, cancellationToken);
        }

        /// <summary>
        /// Retrieves active orders grouped by project
        /// </summary>
        /// <param name="companyId">Identifier of company items should be filtered by</param>
        /// <param name="projectId">Identifier of project from which you want to get data from. Optional</param>
        /// <param name="showEmptyItem">Indicates if empty result item should be shown</param>
        [HttpGet]
        [Route("active")]
        public async Task<IEnumerable<OrderByProjectReportItem>> GetActiveOrders(
            int? companyId,
            int? projectId,
            CancellationToken cancellationToken,
            bool showEmptyItem = false
        )
        {
            var userId = HttpContext.User.FindFirstValue("id");
            // The dashboard "active" view is always unfinished orders. The reporting/projects
            // endpoint uses the same service name but a different overload, where the finished
            // flag, the dates and the engineer filters come from the caller.
            return await _dashboardService.GetOrdersGroupByProject(userId, companyId, projectId, orderStatusIsFinished: false, showEmptyItem: showEmptyItem, cancellationToken: cancellationToken);
        }

        /// <summary>
        /// Retrieves team workload by packaging engineers
        /// </summary>
        /// <param name="companyId">Identifier of company items should be filtered by</param>
        /// <param name="projectId">Identifier of project from which you want to get data from. Optional</param>
        /// <param name="showEmptyItem">Indicates if empty result item should be shown</param>
        [HttpGet]
        [Authorize(Roles = "Administrator,Engineer")]
        [Route("workload")]
        public async Task<IEnumerable<TeamWorkloadReportItem>> GetTeamWorkloadByPackagingEngineer(
            int? companyId,
            int? projectId,
            CancellationToken cancellationToken,
            bool showEmptyItem = false
        )
        {
            var userId = HttpContext.User.FindFirstValue("id");
            // The role string selects which order assignment the workload is grouped by. The three
            // workload actions differ only in this literal, so it must match the value the service
            // expects.
            return await _dashboardService.GetTeamWorkload(userId, companyId, projectId, showEmptyItem, "PackagingEngineer", cancellationToken);
        }

        /// <summary>
        /// Retrieves team workload by qa engineers
        /// </summary>
        /// <param name="companyId">Identifier of company items should be filtered by</param>
        /// <param name="projectId">Identifier of project from which you want to get data from. Optional</param>
        /// <param name="showEmptyItem">Indicates if empty result item should be shown</param>
        [HttpGet]
        [Authorize(Roles = "Administrator,Engineer")]
        [Route("workload/qa")]
        public async Task<IEnumerable<TeamWorkloadReportItem>> GetTeamWorkloadByQaEngineer(
            int? companyId,
            int? projectId,
            CancellationToken cancellationToken,
            bool showEmptyItem = false
        )
        {
            var userId = HttpContext.User.FindFirstValue("id");
            // This is the same service call as the packaging workload, grouped by the QA engineer
            // role instead.
            return await _dashboardService.GetTeamWorkload(userId, companyId, projectId, showEmptyItem, "QAEngineer", cancellationToken);
        }

        /// <summary>
        /// Retrieves team workload by engineers
        /// </summary>
        /// <param name="companyId">Identifier of company items should be filtered by</param>
        /// <param name="projectId">Identifier of project from which you want to get data from. Optional</param>
        /// <param name="showEmptyItem">Indicates if empty result item should be shown</param>
        [HttpGet]
        [Authorize(Roles = "Administrator,Engineer")]
        [Route("workload/assignee")]
        public async Task<IEnumerable<TeamWorkloadReportItem>> GetTeamWorkloadByAssignee(
            int? companyId,
            int? projectId,
            CancellationToken cancellationToken,
            bool showEmptyItem = false
        )
        {
            var userId = HttpContext.User.FindFirstValue("id");
            // This groups by the order's assignee rather than by either engineer role.
            return await _dashboardService.GetTeamWorkload(userId, companyId, projectId, showEmptyItem, "Assignee", cancellationToken);
        }

        /// <summary>
        /// Retrieves due dates grouped by project
        /// </summary>
        /// <param name="companyId">Identifier of company items should be filtered by</param>
        /// <param name="projectId">Identifier of project from which you want to get data from. Optional</param>
        /// <param name="showEmptyItem">Indicates if empty result item should be shown</param>
        /// <param name="numberOfDays">Max number of days from current date, which will be retrieved</param>
        [HttpGet]
        [Route("duedates")]
        public async Task<IEnumerable<DueDatesGroupByProjectReportItem>> GetOrdersByDueDates(
            int? companyId,
            int? projectId,
            CancellationToken cancellationToken,
            bool showEmptyItem = false, 
            int? numberOfDays = 6)
        {
            var userId = HttpContext.User.FindFirstValue("id");
            // Unlike the reporting endpoints, this one takes no date range. The window is measured
            // from the current date using numberOfDays.
            return await _dashboardService.GetOrdersByDueDates(userId, companyId, projectId, showEmptyItem, numberOfDays, cancellationToken);
        }


        /// <summary>
        /// Retrieves distribution of specific order type among all orders
        /// </summary>
        /// <param name="companyId">Identifier of company items should be filtered by</param>
        /// <param name="projectId">Identifier of project from which you want to get data from. Optional</param>
        /// <param name="orderStatusIsFinished">Indicates if the result should include finshed orders</param>
        /// <param name="fromDate">Start of date range</param>
        /// <param name="toDate">End of date range</param>
        /// <param name="engineerId">Include only orders with given packaging engineer id</param>
        /// <param name="qaEngineerId">Include only orders with given QA engineer id</param>
        /// <param name="showEmptyItem">Indicates if empty result item should be shown_</param>
        [HttpGet]
        [Route("reporting/types")]
        public async Task<IEnumerable<OrderByOrderTypeReportItem>> GetOrderCountGroupByOrderTypeForReporting(
            int? companyId,
            int? projectId,
            bool? orderStatusIsFinished,
            DateTime? fromDate,
            DateTime? toDate,
            int? engineerId,
            int? qaEngineerId,
            CancellationToken cancellationToken,
            bool showEmptyItem = false
        )
        {
            var userId = HttpContext.User.FindFirstValue("id");
            // Passing null for orderStatusIsFinished leaves the choice of finished or unfinished
            // orders to the service. The same applies to the optional ids, which mean no filter
            // when null.
            return await _dashboardService.GetOrderCountGroupByOrderType(userId, companyId, projectId, orderStatusIsFinished,
                fromDate, toDate, engineerId, qaEngineerId, showEmptyItem, cancellationToken);
        }

        /// <summary>
        /// Retrieves active orders grouped by project
        /// </summary>
        /// <param name="companyId">Identifier of company items should be filtered by</param>
        /// <param name="projectId">Identifier of project from which you want to get data from. Optional</param>
        /// <param name="orderStatusIsFinished">Indicates if the result should include finshed orders</param>
        /// <param name="fromDate">Start of date range</param>
        /// <param name="toDate">End of date range</param>
        /// <param name="engineerId">Include only orders with given packaging engineer id</param>
        /// <param name="qaEngineerId">Include only orders with given QA engineer id</param>
        /// <param name="showEmptyItem">Indicates if empty result item should be shown</param>
        [HttpGet]
        [Route("reporting/projects")]
        public async Task<IEnumerable<OrderByProjectReportItem>> GetOrdersGroupByProjectForReporting(
            int? companyId,
            int? projectId,
            bool? orderStatusIsFinished,
            DateTime? fromDate,
            DateTime? toDate,
            int? engineerId,
            int? qaEngineerId,
            CancellationToken cancellationToken,
            bool showEmptyItem = false)
        {
            var userId = HttpContext.User.FindFirstValue("id");
            return await _dashboardService.GetOrdersGroupByProject(userId, companyId, projectId, orderStatusIsFinished,
                fromDate, toDate, engineerId, qaEngineerId, showEmptyItem, cancellationToken);
        }

        /// <summary>
        /// Retrieves team workload by packaging engineers
        /// </summary>
        /// <param name="companyId">Identifier of company items should be filtered by</param>
        /// <param name="projectId">Identifier of project from which you want to get data from. Optional</param>
        /// <param name="fromDate">Start of date range</param>
        /// <param name="toDate">End of date range</param>
        [HttpGet]
        [Authorize(Roles = "Administrator,Engineer")]
        [Route("reporting/workload")]
        public async Task<IEnumerable<ReportingTeamWorkload>> GetReportingTeamWorkloadByPackagingEngineer(
            int? companyId,
            int? projectId,
            DateTime? fromDate,
            DateTime? toDate,
            CancellationToken cancellationToken
        )
        {
            var userId = HttpContext.User.FindFirstValue("id");
            // The role string decides whose workload is reported, and it must use the same
            // spelling as the dashboard workload calls.
            return await _dashboardService.GetReportingTeamWorkload(userId, companyId, projectId, fromDate, toDate,
                "PackagingEngineer", cancellationToken);
        }

        /// <summary>
        /// Retrieves team workload by qa engineers
        /// </summary>
        /// <param name="companyId">Identifier of company items should be filtered by</param>
        /// <param name="projectId">Identifier of project from which you want to get data from. Optional</param>
        /// <param name="fromDate">Start of date range</param>
        /// <param name="toDate">End of date range</param>
        [HttpGet]
        [Authorize(Roles = "Administrator,Engineer")]
        [Route("reporting/workload/qa")]
        public async Task<IEnumerable<ReportingTeamWorkload>> GetReportingTeamWorkloadByQaEngineer(
            int? companyId,
            int? projectId,
            DateTime? fromDate,
            DateTime? toDate,
            CancellationToken cancellationToken
        )
        {
            var userId = HttpContext.User.FindFirstValue("id");
            return await _dashboardService.GetReportingTeamWorkload(userId, companyId, projectId, fromDate, toDate,
                "QAEngineer", cancellationToken);
        }

        /// <summary>
        /// Retrieves SLA compliance by packaging engineers
        /// </summary>
        /// <param name="companyId">Identifier of company items should be filtered by</param>
        /// <param name="projectId">Identifier of project from which you want to get data from. Optional</param>
        /// <param name="fromDate">Start of date range</param>
        /// <param name="toDate">End of date range</param>
        [HttpGet]
        [Authorize(Roles = "Administrator,Engineer")]
        [Route("reporting/sla/compliance/packaging")]
        public async Task<IEnumerable<ReportingSlaCompliance>> GetReportingSlaComplianceByPackagingEngineer(
            int? companyId,
            int? projectId,
            DateTime? fromDate,
            DateTime? toDate,
            CancellationToken cancellationToken
        )
        {
            var userId = HttpContext.User.FindFirstValue("id");
            // SLA compliance is grouped by the packaging engineer role here. The QA action further
            // down is identical except for this literal.
            return await _dashboardService.GetReportingSlaCompliance(userId, companyId, projectId, fromDate, toDate,
                "PackagingEngineer", cancellationToken);
        }

        /// <summary>
        /// Retrieves SLA compliance by qa engineers
        /// </summary>
        /// <param name="companyId">Identifier of company items should be filtered by</param>
        /// <param name="projectId">Identifier of project from which you want to get data from. Optional</param>
        /// <param name="fromDate">Start of date range</param>
        /// <param name="toDate">End of date range</param>
        [HttpGet]
        [Authorize(Roles = "Administrator,Engineer")]
        [Route("reporting/sla/compliance/qa")]
        public async Task<IEnumerable<ReportingSlaCompliance>> GetReportingSlaComplianceByQaEngineer(
            int? companyId,
            int? projectId,
            DateTime? fromDate,
            DateTime? toDate,
            CancellationToken cancellationToken
        )
        {
            var userId = HttpContext.User.FindFirstValue("id");
            return await _dashboardService.GetReportingSlaCompliance(userId, companyId, projectId, fromDate, toDate,
                "QAEngineer", cancellationToken);
        }

        /// <summary>
        /// Retrieves SLA compliance by projects
        /// </summary>
        /// <param name="companyId">Identifier of company items should be filtered by</param>
        /// <param name="projectId">Identifier of project from which you want to get data from. Optional</param>
        /// <param name="fromDate">Start of date range</param>
        /// <param name="toDate">End of date range</param>
        [HttpGet]
        [Authorize(Roles = "Administrator,Engineer")]
        [Route("reporting/sla/compliance/project")]
        public async Task<IEnumerable<ReportingSlaComplianceByProject>> GetReportingSlaComplianceByProject(
            int? companyId,
            int? projectId,
            DateTime? fromDate,
            DateTime? toDate,
            CancellationToken cancellationToken
        )
        {
            var userId = HttpContext.User.FindFirstValue("id");
            // This groups by project, so no role string is passed.
            return await _dashboardService.GetReportingSlaComplianceByProject(userId, companyId, projectId, fromDate, 
                toDate, cancellationToken);
        }

        /// <summary>
        /// Retrieves the sla time left of active orders grouped by project
        /// </summary>
        /// <param name="companyId">Identifier of company items should be filtered by</param>
        /// <param name="projectId">Identifier of project from which you want to get data from. Optional</param>
        [HttpGet]
        [Route("sla/timeLeft/project")]
        public async Task<IEnumerable<SlaTimeLeftByProject>> GetDashboardSlaTimeLeft(
            int? companyId,
            int? projectId,
            CancellationToken cancellationToken)
        {
            var userId = HttpContext.User.FindFirstValue("id");
            // Active orders only, with no date range, matching the dashboard views rather than the
            // reporting views.
            return await _dashboardService.GetDashboardSlaTimeLeft(userId, companyId, projectId, cancellationToken);
        }

        /// <summary>
        /// Retrieves orders grouped by sla target date
        /// </summary>
        /// <param name="companyId">Identifier of company items should be filtered by</param>
        /// <param name="projectId">Identifier of project from which you want to get data from. Optional</param>
        /// <param name="numberOfDays">Max number of days from current date, which will be retrieved</param>
        [HttpGet]
        [Route("sla/targetdate")]
        public async Task<IEnumerable<SlaTargetDateGroupByProject>> GetOrdersBySlaTargetDate(
            int? companyId,
            int? projectId,
            CancellationToken cancellationToken,
            int? numberOfDays = 6)
        {
            var userId = HttpContext.User.FindFirstValue("id");
            // The default window is 6 days, the same as for due dates.
            return await _dashboardService.GetOrdersBySlaTargetDate(userId, companyId, projectId, numberOfDays, cancellationToken);
        }

        /// <summary>
        /// Retrieves external quality index by packaging engineer
        /// </summary>
        /// <param name="companyId">Identifier of company items should be filtered by</param>
        /// <param name="projectId">Identifier of project from which you want to get data from. Optional</param>
        /// <param name="fromDate">Start of date range</param>
        /// <param name="toDate">End of date range</param>
        [HttpGet]
        [Authorize(Roles = "Administrator,Engineer")]
        [Route("reporting/external/quality/packaging")]
        public async Task<IEnumerable<ReportingQualityIndexItem>> GetReportingExternalQualityIndexByPackagingEngineer(
            int? companyId,
            int? projectId,
            DateTime? fromDate,
            DateTime? toDate,
            CancellationToken cancellationToken
        )
        {
            var userId = HttpContext.User.FindFirstValue("id");
            // The external quality index is reported per packaging engineer.
            return await _dashboardService.GetReportingExternalQualityIndex(userId, companyId, projectId, fromDate, toDate,
                "PackagingEngineer", cancellationToken);
        }

        /// <summary>
        /// Retrieves external quality index by qa engineer
        /// </summary>
        /// <param name="companyId">Identifier of company items should be filtered by</param>
        /// <param name="projectId">Identifier of project from which you want to get data from. Optional</param>
        /// <param name="fromDate">Start of date range</param>
        /// <param name="toDate">End of date range</param>
        [HttpGet]
        [Authorize(Roles = "Administrator,Engineer")]
        [Route("reporting/external/quality/qa")]
        public async Task<IEnumerable<ReportingQualityIndexItem>> GetReportingExternalQualityIndexByQaEngineer(
            int? companyId,
            int? projectId,
            DateTime? fromDate,
            DateTime? toDate,
            CancellationToken cancellationToken
        )
        {
            var userId = HttpContext.User.FindFirstValue("id");
            // The external quality index is reported per QA engineer.
            return await _dashboardService.GetReportingExternalQualityIndex(userId, companyId, projectId, fromDate, toDate,
                "QAEngineer", cancellationToken);
        }

        /// <summary>
        /// Retrieves internal quality index by packaging engineer
        /// </summary>
        /// <param name="companyId">Identifier of company items should be filtered by</param>
        /// <param name="projectId">Identifier of project from which you want to get data from. Optional</param>
        /// <param name="fromDate">Start of date range</param>
        /// <param name="toDate">End of date range</param>
        [HttpGet]
        [Authorize(Roles = "Administrator,Engineer")]
        [Route("reporting/internal/quality")]
        public async Task<IEnumerable<ReportingQualityIndexItem>> GetReportingInternalQualityIndex(
            int? companyId,
            int? projectId,
            DateTime? fromDate,
            DateTime? toDate,
            CancellationToken cancellationToken
        )
        {
            var userId = HttpContext.User.FindFirstValue("id");
            // Although the route names no role, the internal quality index is always computed for
            // the packaging engineer role. There is no QA variant of this endpoint.
            return await _dashboardService.GetReportingInternalQualityIndex(userId, companyId, projectId, fromDate, toDate,
                "PackagingEngineer", cancellationToken);
        }


        /// <summary>
        /// Retrieves kpi indexes
        /// </summary>
        /// <param name="companyId">Identifier of company items should be filtered by</param>
        /// <param name="projectId">Identifier of project from which you want to get data from. Optional</param>
        /// <param name="fromDate">Start of date range</param>
        /// <param name="toDate">End of date range</param>
        [HttpGet]
        [Authorize(Roles = "Administrator,Engineer")]
        [Route("reporting/kpi")]
        public async Task<IEnumerable<ReportingKpiIndexItem>> GetReportingKpiIndex(
            int? companyId,
            int? projectId,
            DateTime? fromDate,
            DateTime? toDate,
            CancellationToken cancellationToken)
        {
            var userId = HttpContext.User.FindFirstValue("id");
            // The KPI index has no role dimension, and it takes only the company, project and date
            // filters.
            return await _dashboardService.GetReportingKpiIndex(userId, companyId, projectId, fromDate, toDate, cancellationToken);
        }


        /// <summary>
        /// Generates Orders File
        /// </summary>
        /// <param name="companyId">Identifier of company items should be filtered by</param>
        /// <param name="projectId">Identifier of project from which you want to get data from. Optional</param>
        /// <param name="engineerId">Include only orders with given packaging engineer id</param>
        /// <param name="orderStatusIsFinished">Indicates if the result should include finshed orders</param>
        /// <param name="qaEngineerId">Include only orders with given QA engineer id</param>
        /// <param name="fromDate">Start of date range</param>
        /// <param name="toDate">End of date range</param>
        /// <param name="exportOptions">field which should be included in the file</param>
        [HttpPost]
        [Route("export/orders")]
        public async Task<FileContentResult> ExportOrders(
            [FromQuery] int? companyId, [FromQuery] int? projectId, [FromQuery] int? engineerId, [FromQuery] int? qaEngineerId,
            [FromQuery] bool orderStatusIsFinished, [FromQuery] DateTime fromDate, [FromQuery] DateTime toDate,
            [FromBody] ExportTypeDef[] exportOptions, CancellationToken cancellationToken)
        {
            var userId = HttpContext.User.FindFirstValue("id");
            // The export service writes the CSV into this in-memory stream. The whole file is held
            // in memory before it is returned, so its size grows with the number of orders and
            // selected fields.
            using var csv = new MemoryStream();
            // Unlike the reporting GET endpoints, fromDate and toDate are non-nullable here. A
            // query that omits them binds to DateTime.MinValue, and a missing
            // orderStatusIsFinished binds to false. The body lists the fields to include, in the
            // form returned by the export/types endpoint.
            await exportService.ExportOrders(userId, companyId, projectId, engineerId, qaEngineerId, orderStatusIsFinished, fromDate,
                toDate, exportOptions, csv, cancellationToken);
            // ToArray copies the written bytes out of the stream, so the result does not depend on
            // the stream's position after the export has finished writing. The stream is disposed
            // when the method returns, which is only safe because the copy has already been taken.
            return File(csv.ToArray(), "text/csv", "Orders.csv");
        }

        /// <summary>
        /// Get available type for export
        /// </summary>
        /// <param name="companyId">Identifier of company items should be filtered by</param>
        /// <param name="projectId">Identifier of project from which you want to get data from. Optional</param>
        /// <param name="engineerId">Include only orders with given packaging engineer id</param>
        /// <param name="orderStatusIsFinished">Indicates if the result should include finshed orders</param>
        /// <param name="qaEngineerId">Include only orders with given QA engineer id</param>
        /// <param name="fromDate">Start of date range</param>
        /// <param name="toDate">End of date range</param>
        /// <param name="types">field which filtering with export type definition</param>
        [HttpPost]
        [Route("export/types")]
        public async Task<IEnumerable<ExportTypeDef>> TypeForExport(
            [FromQuery] int? companyId, [FromQuery] int? projectId, [FromQuery] int? engineerId, [FromQuery] int? qaEngineerId,
            [FromQuery] bool orderStatusIsFinished, [FromQuery] DateTime fromDate, [FromQuery] DateTime toDate,
            [FromBody] string[] types, CancellationToken cancellationToken)
        {
            var userId = HttpContext.User.FindFirstValue("id");

            // This is a POST only so that the list of type names can travel in the body. The query
            // filters match ExportOrders, so the same filter set can first be used to get the
            // options and then passed back to produce the file.
            return await exportService.GetExportTypes(userId, companyId, projectId, engineerId, qaEngineerId, orderStatusIsFinished, fromDate,
                toDate, types, cancellationToken);
        }

        /// <summary>
        /// Generates Engineer Report excel file
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <param name="dto">Engineer report dto</param>
        [HttpPost]
        [Authorize(Roles = "Administrator,Engineer")]
        [Route("export/engineer/report")]
        public async Task<FileContentResult> ExportEngineerReport(EngineerReportDto dto, CancellationToken cancellationToken)
        {
            var userId = HttpContext.User.FindFirstValue("id");

            // The workbook bytes come back whole from the service. This action only adds the file
            // name and the spreadsheet content type.
            var excelFile = await _dashboardService.GenerateEngineerReport(userId, dto, cancellationToken);
            // The date range is formatted with the caller-supplied DateFormat, and every "/" is
            // then replaced by "-" so a format such as dd/MM/yyyy cannot put path separators into
            // the download name. If FromDate or ToDate is null, its side of the parentheses is
            // left empty.
            var fileName = $"VALVINEX Packager Hub - Engineer Report ({dto.FromDate?.ToString(dto.DateFormat)} - {dto.ToDate?.ToString(dto.DateFormat)}).xlsx".Replace("/","-");
            return File(excelFile, "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", fileName);
        }
    }
}
