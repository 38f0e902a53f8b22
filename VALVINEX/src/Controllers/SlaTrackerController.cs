/*
 * Exposes SLA calendars, calendar exceptions, SLA metrics and their templates, and per-order SLA
 * data as HTTP endpoints under one route prefix. Nearly every action passes its route, query or
 * body values and the request's CancellationToken to the injected ISlaTrackerService, then returns
 * that result unchanged. The exceptions are the three lookup lists built locally from enums
 * through DictionaryHelper. Access is set per action: most reads allow Administrator, Engineer and
 * Customer, while writes and configuration reads need Administrator. The only state is the service
 * reference; GetSystemCalendarDays is the one action that chains two calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.SLA;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.SLA;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.SLA.Enums;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Helpers;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using VALVINEX.Utils;
using SlaState = Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.SlaState;

namespace VALVINEX.Controllers
{
    /// <summary>
    /// The [controller] token resolves to the class name without its "Controller" suffix, so routes
    /// start with api/SlaTracker. [ApiController] rejects invalid models with 400 and infers
    /// binding: complex parameters come from the body, simple ones from route or query. AddHeader
    /// carries a Content-Security-Policy of default-src 'none' for these JSON responses. IgnoreApi
    /// keeps every action out of the API description used by tools such as Swagger.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [AddHeader("Content-Security-Policy", "default-src 'none'")]
    [ApiExplorerSettings(IgnoreApi = true)]
    public class SlaTrackerController : ControllerBase
    {
        /// <summary>
        /// Assigned once in the constructor and read by every async action; the controller holds no
        /// other state.
        /// </summary>
        private readonly ISlaTrackerService _slaTrackerService;
        /// <summary>
        /// Resolved by the dependency injection container each time a controller instance is
        /// created for a request.
        /// </summary>
        public SlaTrackerController(ISlaTrackerService slaTrackerService)
        {
            _slaTrackerService = slaTrackerService;
        }

        [HttpGet]
        [Route("exceptionTypes")]
        [Authorize(Roles = "Administrator")]
        public List<ListItem> GetExceptionTypes()
        {
            // Synchronous and makes no service call; the list comes straight from the
            // CalendarExceptionType enum through DictionaryHelper.
            return DictionaryHelper.GetEnumListItems<CalendarExceptionType>().ToList();
        }

        [HttpGet]
        [Route("system/calendar")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<int> GetSystemCalendarIdAsync(CancellationToken cancellationToken)
        {
            // GetSystemCalendarDays also calls this action directly, so any change to how the
            // system calendar id is obtained affects both endpoints.
            return await _slaTrackerService.GetSystemCalendarIdAsync(cancellationToken);
        }

        [HttpGet]
        [Route("calendar/{calendarId}/workingHours")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<WorkingHoursDto> GetWorkingHours(int calendarId, CancellationToken cancellationToken)
        {
            // The read shares its route with UpdateWorkingHours; only the HTTP verb and the
            // allowed roles differ.
            return await _slaTrackerService.GetWorkingHoursAsync(calendarId, cancellationToken);
        }

        [HttpPut]
        [Route("calendar/{calendarId}/workingHours")]
        [Authorize(Roles = "Administrator")]
        public async Task<WorkingHoursDto> UpdateWorkingHours(int calendarId, WorkingHoursDto dto, CancellationToken cancellationToken)
        {
            // calendarId comes from the route and the DTO from the body. The caller gets back
            // whatever DTO the service returns, not the posted one.
            return await _slaTrackerService.UpdateWorkingHoursAsync(calendarId, dto, cancellationToken);
        }

        [HttpGet]
        [Route("calendar/{calendarId}/exceptions")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<List<CalendarExceptionListItem>> GetExceptionList(int calendarId, CancellationToken cancellationToken)
        {
            // Gives list items for one calendar; GetException fetches a single full record by its
            // own id.
            return await _slaTrackerService.GetExceptionListAsync(calendarId, cancellationToken);
        }

        [HttpGet]
        [Route("calendar/exception/{exceptionId}")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<CalendarExceptionDto> GetException(int exceptionId, CancellationToken cancellationToken)
        {
            // The exception id alone identifies the record, so no calendar id appears in this
            // route.
            return await _slaTrackerService.GetExceptionAsync(exceptionId, cancellationToken);
        }

        [HttpPost]
        [Route("calendar/{calendarId}/exception")]
        [Authorize(Roles = "Administrator")]
        public async Task<CalendarExceptionDto> CreateException(int calendarId, CalendarExceptionDto dto, CancellationToken cancellationToken)
        {
            // Creation is scoped to the calendar in the route, while update and delete address the
            // exception by id alone.
            return await _slaTrackerService.CreateExceptionAsync(calendarId, dto, cancellationToken);
        }

        [HttpPut]
        [Route("calendar/exception/{exceptionId}")]
        [Authorize(Roles = "Administrator")]
        public async Task<CalendarExceptionDto> UpdateException(int exceptionId, CalendarExceptionDto dto, CancellationToken cancellationToken)
        {
            // The same CalendarExceptionDto shape serves create and update; here the target comes
            // from the route id.
            return await _slaTrackerService.UpdateExceptionAsync(exceptionId, dto, cancellationToken);
        }

        [HttpDelete]
        [Route("calendar/exception/{exceptionId}")]
        [Authorize(Roles = "Administrator")]
        public async Task DeleteException(int exceptionId, CancellationToken cancellationToken)
        {
            // A Task-returning action with no value, so a successful delete answers with an empty
            // 200 response.
            await _slaTrackerService.DeleteExceptionAsync(exceptionId, cancellationToken);
        }

        [HttpGet]
        [Route("calendar/{calendarId}/days")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<CalendarDto> GetCalendarDays(int calendarId, DateTime start, DateTime end, CancellationToken cancellationToken)
        {
            // start and end are simple types missing from the route template, so they bind from
            // the query string.
            return await _slaTrackerService.GetCalendarDaysAsync(calendarId, start, end, cancellationToken);
        }

        [HttpGet]
        [Route("system/calendar/days")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<CalendarDto> GetSystemCalendarDays(DateTime start, DateTime end, CancellationToken cancellationToken)
        {
            // Two service round-trips run in sequence under the same token. The system calendar id
            // is resolved through this controller's own action, then used exactly like a route
            // calendarId in GetCalendarDays.
            var calendarId = await GetSystemCalendarIdAsync(cancellationToken);
            return await _slaTrackerService.GetCalendarDaysAsync(calendarId, start, end, cancellationToken);
        }

        [HttpGet]
        [Route("project/{projectId}/calendars")]
        [Authorize(Roles = "Administrator")]
        public async Task<List<CalendarListItem>> GetProjectCalendars(int projectId, CancellationToken cancellationToken)
        {
            // Returns project calendars as list items; the project's default calendar comes from
            // GetProjectDefaultCalendar.
            return await _slaTrackerService.GetProjectCalendarsAsync(projectId, cancellationToken);
        }

        [HttpGet]
        [Route("project/{projectId}/calendar/find")]
        [Authorize(Roles = "Administrator")]
        public async Task<int?> FindCalendar(int projectId, string name, CancellationToken cancellationToken)
        {
            // name binds from the query string. When the service returns null, ASP.NET Core's
            // default output formatters answer 204 No Content rather than a JSON null.
            return await _slaTrackerService.FindCalendarAsync(projectId, name, cancellationToken);
        }

        [HttpGet]
        [Route("calendar/template/find")]
        [Authorize(Roles = "Administrator")]
        public async Task<int?> FindCalendarTemplate(string name, CancellationToken cancellationToken)
        {
            // Unlike FindCalendar, this search takes no project id. A null result again becomes a
            // 204 response.
            return await _slaTrackerService.FindCalendarTemplateAsync(name, cancellationToken);
        }

        [HttpGet]
        [Route("calendar/{calendarId}/exception/find")]
        [Authorize(Roles = "Administrator")]
        public async Task<int?> FindException(int calendarId, string name, CancellationToken cancellationToken)
        {
            // Searches by name within the calendar in the route; a null result gives 204.
            return await _slaTrackerService.FindExceptionAsync(calendarId, name, cancellationToken);
        }

        [HttpGet]
        [Route("project/{projectId}/calendar")]
        [Authorize(Roles = "Administrator")]
        public async Task<CalendarListItem> GetProjectDefaultCalendar(int projectId, CancellationToken cancellationToken)
        {
            // Shares its route with SetProjectDefaultCalendar; the GET reads the default and the
            // PUT changes it.
            return await _slaTrackerService.GetProjectDefaultCalendarAsync(projectId, cancellationToken);
        }

        [HttpPut]
        [Route("project/{projectId}/calendar")]
        [Authorize(Roles = "Administrator")]
        public async Task SetProjectDefaultCalendar(int projectId, int calendarId, CancellationToken cancellationToken)
        {
            // calendarId is a simple type not in the route, so it must be sent as a query
            // parameter, not in the body.
            await _slaTrackerService.SetProjectDefaultCalendarAsync(projectId, calendarId, cancellationToken);
        }

        [HttpPost]
        [Route("calendar/{calendarId}/template")]
        [Authorize(Roles = "Administrator")]
        public async Task CreateCalendarTemplate(int calendarId, string name, CancellationToken cancellationToken)
        {
            // The template name comes from the query string, and string.Empty is always passed as
            // the service's third argument.
            await _slaTrackerService.CreateCalendarTemplateAsync(calendarId, name, string.Empty, cancellationToken);
        }

        [HttpDelete]
        [Route("calendar/template/{templateId}")]
        [Authorize(Roles = "Administrator")]
        public async Task DeleteCalendarTemplate(int templateId, CancellationToken cancellationToken)
        {
            // Deletes a template by its own id; DeleteCalendar removes a calendar by calendar id.
            await _slaTrackerService.DeleteCalendarTemplateAsync(templateId, cancellationToken);
        }

        [HttpDelete]
        [Route("calendar/{calendarId}")]
        [Authorize(Roles = "Administrator")]
        public async Task DeleteCalendar(int calendarId, CancellationToken cancellationToken)
        {
            await _slaTrackerService.DeleteCalendarAsync(calendarId, cancellationToken);
        }

        [HttpGet]
        [Route("calendar/templates")]
        [Authorize(Roles = "Administrator")]
        public async Task<List<CalendarTemplateListItem>> GetCalendarTemplates(bool includeSystemCalendar, CancellationToken cancellationToken)
        {
            // includeSystemCalendar binds from the query and is passed straight to the service,
            // which decides what it changes.
            return await _slaTrackerService.GetCalendarTemplatesAsync(includeSystemCalendar, cancellationToken);
        }

        [HttpPut]
        [Route("project/{projectId}/calendar/template/apply")]
        [Authorize(Roles = "Administrator")]
        public async Task ApplyCalendarTemplate(int projectId, int templateId, CancellationToken cancellationToken)
        {
            // templateId binds from the query, and the trailing argument after the token is always
            // null for requests through this endpoint.
            await _slaTrackerService.ApplyCalendarTemplateAsync(projectId, templateId, cancellationToken, null);
        }

        [HttpPost]
        [Route("create/calendar")]
        [Authorize(Roles = "Administrator")]
        public async Task<int> CreateCalendar(CreateCalendardDto dto, CancellationToken cancellationToken)
        {
            // The DTO comes from the body, and the new calendar's id is returned as a bare
            // integer.
            return await _slaTrackerService.CreateCalendarAsync(dto, cancellationToken);
        }

        [HttpGet]
        [Route("orderType/{orderTypeId}/attributes")]
        [Authorize(Roles = "Administrator")]
        public async Task<List<SlaAttributeInfo>> GetDropdownListAttributesAsync(int orderTypeId, CancellationToken cancellationToken)
        {
            // Attributes are listed per order type, the same key the metrics endpoints below use.
            return await _slaTrackerService.GetDropdownListAttributesAsync(orderTypeId, cancellationToken);
        }

        [HttpGet]
        [Route("project/{projectId}/metrics/list")]
        [Authorize(Roles = "Administrator")]
        public async Task<List<SlaMetricsListItem>> GetSlaMetricsList(int projectId, CancellationToken cancellationToken)
        {
            // Lists a project's metrics; single metrics records are fetched by order type id
            // instead.
            return await _slaTrackerService.GetSlaMetricsListAsync(projectId, cancellationToken);
        }

        [HttpPost]
        [Route("metrics/create")]
        [Authorize(Roles = "Administrator")]
        public async Task<SlaMetricsDto> CreateSlaMetrics(CreateSlaMetricsDto dto, CancellationToken cancellationToken)
        {
            // Creation takes everything from the body, so no id appears in the route.
            return await _slaTrackerService.CreateSlaMetrics(dto, cancellationToken);
        }

        [HttpGet]
        [Route("orderType/{orderTypeId}/metrics")]
        [Authorize(Roles = "Administrator")]
        public async Task<SlaMetricsDto> GetSlaMetrics(int orderTypeId, CancellationToken cancellationToken)
        {
            // Get, find, delete and discard identify metrics by orderTypeId in the route. Draft,
            // apply, check and update carry the whole DTO in the body.
            return await _slaTrackerService.GetSlaMetrics(orderTypeId, cancellationToken);
        }

        [HttpGet]
        [Route("orderType/{orderTypeId}/metrics/find")]
        [Authorize(Roles = "Administrator")]
        public async Task<SlaMetricsListItem> FindSlaMetricsByOrderType(int orderTypeId, CancellationToken cancellationToken)
        {
            // Returns list-item data for the same order type that GetSlaMetrics returns in full.
            return await _slaTrackerService.FindSlaMetricsByOrderType(orderTypeId, cancellationToken);
        }

        [HttpDelete]
        [Route("orderType/{orderTypeId}/metrics")]
        [Authorize(Roles = "Administrator")]
        public async Task DeleteSlaMetrics(int orderTypeId, CancellationToken cancellationToken)
        {
            // Deletion is keyed by order type, not by a metrics id.
            await _slaTrackerService.DeleteSlaMetricsAsync(orderTypeId, cancellationToken);
        }

        [HttpPut]
        [Route("metrics/draft")]
        [Authorize(Roles = "Administrator")]
        public async Task<SlaMetricsDto> SaveAsDraftMetrics(SlaMetricsDto dto, CancellationToken cancellationToken)
        {
            // Save-as-draft and apply share the same body shape and return type but call different
            // service methods, so the route chosen decides which one runs.
            return await _slaTrackerService.SaveMetricsAsDraft(dto, cancellationToken);
        }

        [HttpPut]
        [Route("metrics/apply")]
        [Authorize(Roles = "Administrator")]
        public async Task<SlaMetricsDto> ApplyChangesSlaMetrics(SlaMetricsDto dto, CancellationToken cancellationToken)
        {
            // Calls ApplyChangesSlaMetrics with the posted DTO and returns the service's result.
            return await _slaTrackerService.ApplyChangesSlaMetrics(dto, cancellationToken);
        }

        [HttpPut]
        [Route("orderType/{orderTypeId}/metrics/discard")]
        [Authorize(Roles = "Administrator")]
        public async Task<SlaMetricsDto> DiscardChangesSlaMetrics(int orderTypeId, CancellationToken cancellationToken)
        {
            // Discard sends no body; the order type in the route is the only input, and the
            // service returns the resulting metrics.
            return await _slaTrackerService.DiscardChangesSlaMetrics(orderTypeId, cancellationToken);
        }

        [HttpPost]
        [Route("metrics/template")]
        [Authorize(Roles = "Administrator")]
        public async Task<ListItem> CreateSlaMetricsTemplate([FromQuery]string templateName, [FromBody]SlaMetricsDto dto, CancellationToken cancellationToken)
        {
            // The explicit attributes pin templateName to the query string and the metrics DTO to
            // the body. The service returns the created template as a ListItem.
            return await _slaTrackerService.CreateSlaMetricsTemplate(templateName, dto, cancellationToken);
        }

        [HttpGet]
        [Route("metrics/templates")]
        [Authorize(Roles = "Administrator")]
        public async Task<List<ListItem>> GetSlaMetricsTemplates(CancellationToken cancellationToken)
        {
            // Templates come back as plain ListItems, the same shape returned on creation.
            return await _slaTrackerService.GetSlaMetricsTemplates(cancellationToken);
        }

        [HttpPut]
        [Route("metrics/template/{templateId}")]
        [Authorize(Roles = "Administrator")]
        public async Task<SlaMetricsDto> ApplySlaMetricsTemplate(int templateId, [FromQuery]int orderTypeId, [FromQuery]int? calendarId, CancellationToken cancellationToken)
        {
            // calendarId is nullable; if the query omits it, null goes to the service. orderTypeId
            // is non-nullable and also read from the query.
            return await _slaTrackerService.ApplySlaMetricsTemplate(templateId, orderTypeId, calendarId, cancellationToken);
        }
        
        [HttpDelete]
        [Route("metrics/template/{templateId}")]
        [Authorize(Roles = "Administrator")]
        public async Task DeleteSlaMetricsTemplate(int templateId, CancellationToken cancellationToken)
        {
            // Template deletion is keyed by template id, distinct from DeleteSlaMetrics, which
            // uses an order type id.
            await _slaTrackerService.DeleteSlaMetricsTemplateAsync(templateId, cancellationToken);
        }

        [HttpGet]
        [Route("metrics/template/find")]
        [Authorize(Roles = "Administrator")]
        public async Task<ListItem> FindSlaMetricsTemplateByName(string templateName, CancellationToken cancellationToken)
        {
            // Lookup by name from the query; a null result is returned as 204 No Content.
            return await _slaTrackerService.FindSlaMetricsTemplateByName(templateName, cancellationToken);
        }

        [HttpPut]
        [Route("metrics/check")]
        [Authorize(Roles = "Administrator")]
        public async Task<bool> CheckMetrics(SlaMetricsDto dto, CancellationToken cancellationToken)
        {
            // Uses PUT so the full DTO can travel in the body, and answers with the service's
            // boolean verdict.
            return await _slaTrackerService.CheckMetrics(dto, cancellationToken);
        }

        [HttpPut]
        [Route("metrics/update")]
        [Authorize(Roles = "Administrator")]
        public async Task<SlaMetricsDto> UpdateMetricsStructure(SlaMetricsDto dto, CancellationToken cancellationToken)
        {
            // Sends the body DTO to UpdateMetricsStructure and returns the DTO the service
            // produces.
            return await _slaTrackerService.UpdateMetricsStructure(dto, cancellationToken);
        }

        [HttpGet]
        [Route("states")]
        [Authorize(Roles = "Administrator")]
        public List<ListItem> GetSlaTrackerStates()
        {
            // Built locally from the SlaTrackerState enum, like GetExceptionTypes, with no service
            // call.
            return DictionaryHelper.GetEnumListItems<SlaTrackerState>().ToList();
        }

        [HttpGet]
        [Route("order/{orderId}/metrics")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<OrderSlaMetricsDto> GetOrderSlaMetrics(int orderId, CancellationToken cancellationToken)
        {
            // Per-order reads are open to all three roles, unlike the metrics configuration
            // endpoints above.
            return await _slaTrackerService.GetOrderSlaMetrics(orderId, cancellationToken);
        }

        [HttpGet]
        [Route("order/{orderId}/status")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<OrderSlaStatusDto> GetOrderSlaStatus(int orderId, CancellationToken cancellationToken)
        {
            // The service is called with true as its third argument on every request through this
            // endpoint.
            return await _slaTrackerService.GetOrderSlaStatus(orderId, cancellationToken, true);
        }

        [HttpPut]
        [Route("order/{orderId}/dueDate")]
        [Authorize(Roles = "Administrator,Engineer")]
        public async Task SetDueDate(int orderId, DateTime dueDate, CancellationToken cancellationToken)
        {
            // Customers may read an order's SLA status but not set its due date; only
            // Administrator and Engineer reach this call. dueDate binds from the query.
            await _slaTrackerService.SetDueDate(orderId, dueDate, cancellationToken);
        }

        [HttpGet]
        [Route("filter/type")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public List<ListItem> GetSlaTypesForFilter()
        {
            // Uses the display-name variant of DictionaryHelper, unlike the two other enum lists.
            // Items are then sorted by Name with the default string comparer, so the client gets
            // them alphabetically, not in enum declaration order.
            return DictionaryHelper.GetEnumDisplayNameListItems<SlaState>()
                .OrderBy(st => st.Name)
                .ToList();
        }
    }
}
