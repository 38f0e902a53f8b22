/*
 * Tracks SLA per project through working-hours calendars and their exceptions, calendar templates,
 * SLA metrics per order type with drafts and templates, and per-order SLA status and due dates. A
 * system calendar exists next to project calendars, and each project can have one default
 * calendar. Every call accepts a CancellationToken.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.SLA;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces
{
    public interface ISlaTrackerService
    {
        Task<int> GetSystemCalendarIdAsync(CancellationToken cancellationToken);
        /// <summary>
        /// Working hours are read and replaced for a whole calendar at once by id.
        /// </summary>
        Task<WorkingHoursDto> GetWorkingHoursAsync(int calendarId, CancellationToken cancellationToken);
        Task<WorkingHoursDto> UpdateWorkingHoursAsync(int calendarId, WorkingHoursDto dto, CancellationToken cancellationToken);
        /// <summary>
        /// Exceptions belong to a calendar: they are listed and created by calendarId, but read,
        /// updated and deleted by their own exceptionId.
        /// </summary>
        Task<List<CalendarExceptionListItem>> GetExceptionListAsync(int calendarId, CancellationToken cancellationToken);
        Task<CalendarExceptionDto> GetExceptionAsync(int exceptionId, CancellationToken cancellationToken);
        Task<CalendarExceptionDto> CreateExceptionAsync(int calendarId, CalendarExceptionDto dto, CancellationToken cancellationToken);
        Task<CalendarExceptionDto> UpdateExceptionAsync(int exceptionId, CalendarExceptionDto dto, CancellationToken cancellationToken);
        Task DeleteExceptionAsync(int exceptionId, CancellationToken cancellationToken);
        /// <summary>
        /// Returns the calendar days that fall between start and end for one calendar.
        /// </summary>
        Task<CalendarDto> GetCalendarDaysAsync(int calendarId, DateTime start, DateTime end, CancellationToken cancellationToken);
        Task<List<CalendarListItem>> GetProjectCalendarsAsync(int projectId, CancellationToken cancellationToken);
        /// <summary>
        /// The Find methods return null when nothing matches, so a null id means the name is free.
        /// </summary>
        Task<int?> FindCalendarAsync(int projectId, string name, CancellationToken cancellationToken);
        Task<int?> FindCalendarTemplateAsync(string name, CancellationToken cancellationToken);
        Task<int?> FindExceptionAsync(int calendarId, string name, CancellationToken cancellationToken);
        Task<CalendarListItem> GetProjectDefaultCalendarAsync(int projectId, CancellationToken cancellationToken);
        Task SetProjectDefaultCalendarAsync(int projectId, int calendarId, CancellationToken cancellationToken);
        /// <summary>
        /// A template is made from an existing calendar together with a name and a description.
        /// </summary>
        Task CreateCalendarTemplateAsync(int calendarId, string name, string description, CancellationToken cancellationToken);
        Task DeleteCalendarTemplateAsync(int templateId, CancellationToken cancellationToken);
        Task DeleteCalendarAsync(int calendarId, CancellationToken cancellationToken);
        /// <summary>
        /// includeSystemCalendar chooses whether the system calendar is listed next to user
        /// templates.
        /// </summary>
        Task<List<CalendarTemplateListItem>> GetCalendarTemplatesAsync(bool includeSystemCalendar, CancellationToken cancellationToken);
        /// <summary>
        /// calendarName is optional and defaults to null, which is why it comes after the
        /// cancellation token, unlike in the other calls.
        /// </summary>
        Task ApplyCalendarTemplateAsync(int projectId, int templateId, CancellationToken cancellationToken, string calendarName = null);
        /// <summary>
        /// CreateCalendardDto is the input type as named, and the new calendar's id is returned.
        /// </summary>
        Task<int> CreateCalendarAsync(CreateCalendardDto dto, CancellationToken cancellationToken);
        /// <summary>
        /// Lists the SLA attribute info available for an order type as dropdown list attributes.
        /// </summary>
        Task<List<SlaAttributeInfo>> GetDropdownListAttributesAsync(int orderTypeId, CancellationToken cancellationToken);
        /// <summary>
        /// Past this point, SLA metrics follow the same pattern as the KPI metrics service: they
        /// are keyed by order type, can be saved as draft, applied or discarded, and can be stored
        /// as named templates.
        /// </summary>
        Task<List<SlaMetricsListItem>> GetSlaMetricsListAsync(int projectId, CancellationToken cancellationToken);
        Task<SlaMetricsDto> CreateSlaMetrics(CreateSlaMetricsDto dto, CancellationToken cancellationToken);
        Task<SlaMetricsDto> GetSlaMetrics(int orderTypeId, CancellationToken cancellationToken);
        Task<SlaMetricsListItem> FindSlaMetricsByOrderType(int orderTypeId, CancellationToken cancellationToken);
        Task DeleteSlaMetricsAsync(int orderTypeId, CancellationToken cancellationToken);
        Task<SlaMetricsDto> SaveMetricsAsDraft(SlaMetricsDto dto, CancellationToken cancellationToken);
        Task<SlaMetricsDto> ApplyChangesSlaMetrics(SlaMetricsDto dto, CancellationToken cancellationToken);
        Task<SlaMetricsDto> DiscardChangesSlaMetrics(int orderTypeId, CancellationToken cancellationToken);
        Task<ListItem> CreateSlaMetricsTemplate(string templateName, SlaMetricsDto dto, CancellationToken cancellationToken);
        Task<List<ListItem>> GetSlaMetricsTemplates(CancellationToken cancellationToken);
        /// <summary>
        /// Applying a template targets one order type, and the calendar id may be null.
        /// </summary>
        Task<SlaMetricsDto> ApplySlaMetricsTemplate(int templateId, int orderTypeId, int? calendarId, CancellationToken cancellationToken);
        Task DeleteSlaMetricsTemplateAsync(int templateId, CancellationToken cancellationToken);
        Task<ListItem> FindSlaMetricsTemplateByName(string templateName, CancellationToken cancellationToken);
        /// <summary>
        /// CheckMetrics yields only a bool, while UpdateMetricsStructure returns a new
        /// SlaMetricsDto.
        /// </summary>
        Task<bool> CheckMetrics(SlaMetricsDto dto, CancellationToken cancellationToken);
        Task<SlaMetricsDto> UpdateMetricsStructure(SlaMetricsDto dto, CancellationToken cancellationToken);
        Task<OrderSlaMetricsDto> GetOrderSlaMetrics(int orderId, CancellationToken cancellationToken);
        /// <summary>
        /// withMetrics is a required parameter placed after the token, and it chooses whether
        /// metrics are included in the returned status.
        /// </summary>
        Task<OrderSlaStatusDto> GetOrderSlaStatus(int orderId, CancellationToken cancellationToken, bool withMetrics);
        /// <summary>
        /// Sets an explicit due date on a single order.
        /// </summary>
        Task SetDueDate(int orderId, DateTime dueDate, CancellationToken cancellationToken);
    }
}
