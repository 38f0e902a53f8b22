/*
 * Manages working calendars and SLA metric definitions and measures orders against them. Calendars
 * come in three kinds. The system calendar has no project and is not a template; it is created on
 * first demand. Project calendars can have one marked as default. Templates carry no project. Copy
 * duplicates working days and exceptions between any of them. Each order type has at most one
 * metric set, stored as JSON: Structure holds the applied metric list, and Draft holds a whole
 * pending DTO. To measure an order, the service picks its metric set and calendar, keeps the
 * metrics matching its list attributes, rebuilds the status timeline from history and walks it
 * with WorkingTimeCalculator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.SLA;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Order;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.SLA;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.SLA.Enums;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Workflow;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.Common;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;

namespace Tordadex.VALVINEX.ApplicationMonitor.Services.Services
{
    /// <summary>
    /// Working calendars (the system calendar, project calendars, templates) and the SLA metrics of order types,
    /// measured in working time over each order's status history.
    /// </summary>
    public class SlaTrackerService : ISlaTrackerService
    {
        /// <summary>
        /// Every method reads and saves through this one context, so entities loaded in one step
        /// stay tracked for the SaveChanges that follows.
        /// </summary>
        private readonly AppDbContext _context;

        public SlaTrackerService(AppDbContext context)
        {
            _context = context;
        }

        #region Calendars

        public async Task<int> GetSystemCalendarIdAsync(CancellationToken cancellationToken)
        {
            // Selecting an int id means a missing calendar comes back as 0, which is taken to mean
            // none exists yet.
            var id = await _context.Calendars.Where(c => c.ProjectId == null && !c.IsTemplate).Select(c => c.Id).FirstOrDefaultAsync(cancellationToken);
            if (id != 0)
                return id;
            // Created on first demand with Monday to Friday (DayOfWeek values 1 to 5), 9:00 to
            // 18:00 each. It is saved at once so the returned id is real.
            var calendar = new Calendar
            {
                Name = "System calendar",
                WorkingDays = Enumerable.Range(1, 5).Select(d => new WorkingDay { Day = (DayOfWeek)d, Start = TimeSpan.FromHours(9), End = TimeSpan.FromHours(18) }).ToList()
            };
            _context.Calendars.Add(calendar);
            await _context.SaveChangesAsync(cancellationToken);
            return calendar.Id;
        }

        public async Task<WorkingHoursDto> GetWorkingHoursAsync(int calendarId, CancellationToken cancellationToken)
        {
            // Only the working days are returned; exceptions are not loaded.
            return new WorkingHoursDto { Days = (await FindCalendarAsync(calendarId, false, cancellationToken)).WorkingDays };
        }

        public async Task<WorkingHoursDto> UpdateWorkingHoursAsync(int calendarId, WorkingHoursDto dto, CancellationToken cancellationToken)
        {
            var calendar = await FindCalendarAsync(calendarId, false, cancellationToken);
            // The whole list is replaced and sorted by DayOfWeek, where Sunday is 0 and comes
            // first.
            calendar.WorkingDays = dto.Days.OrderBy(d => d.Day).ToList();
            await _context.SaveChangesAsync(cancellationToken);
            return new WorkingHoursDto { Days = calendar.WorkingDays };
        }

        public async Task<List<CalendarExceptionListItem>> GetExceptionListAsync(int calendarId, CancellationToken cancellationToken)
        {
            return await _context.CalendarExceptions.Where(e => e.CalendarId == calendarId).OrderBy(e => e.StartDate)
                .Select(e => new CalendarExceptionListItem { Id = e.Id, Name = e.Name, Type = e.Type, StartDate = e.StartDate, EndDate = e.EndDate })
                .ToListAsync(cancellationToken);
        }

        public async Task<CalendarExceptionDto> GetExceptionAsync(int exceptionId, CancellationToken cancellationToken)
        {
            return ToDto(await FindExceptionAsync(exceptionId, cancellationToken));
        }

        public async Task<CalendarExceptionDto> CreateExceptionAsync(int calendarId, CalendarExceptionDto dto, CancellationToken cancellationToken)
        {
            // Called only for its not-found check, before anything is added.
            await FindCalendarAsync(calendarId, false, cancellationToken);
            var exception = new CalendarException { CalendarId = calendarId };
            // Added to the context before SaveExceptionAsync, so its single SaveChanges inserts
            // the new row.
            _context.CalendarExceptions.Add(exception);
            return await SaveExceptionAsync(exception, dto, cancellationToken);
        }

        public async Task<CalendarExceptionDto> UpdateExceptionAsync(int exceptionId, CalendarExceptionDto dto, CancellationToken cancellationToken)
        {
            return await SaveExceptionAsync(await FindExceptionAsync(exceptionId, cancellationToken), dto, cancellationToken);
        }

        public async Task DeleteExceptionAsync(int exceptionId, CancellationToken cancellationToken)
        {
            // ExecuteDeleteAsync runs directly in the database, outside the change tracker. Zero
            // affected rows means the id did not exist.
            if (await _context.CalendarExceptions.Where(e => e.Id == exceptionId).ExecuteDeleteAsync(cancellationToken) == 0)
                throw new NotFoundEntityException("Calendar exception is not found");
        }

        /// <summary>
        /// Each date from start to end with its working hours, or as a day off.
        /// </summary>
        public async Task<CalendarDto> GetCalendarDaysAsync(int calendarId, DateTime start, DateTime end, CancellationToken cancellationToken)
        {
            var calendar = await FindCalendarAsync(calendarId, true, cancellationToken);
            var calculator = new WorkingTimeCalculator(calendar);
            // Both ends are included and times of day are ignored. Start 1 March and end 3 March
            // give three days. An end before the start gives an empty list because of Math.Max. A
            // null from GetWorkingHours marks a day off.
            var days = Enumerable.Range(0, Math.Max(0, (end.Date - start.Date).Days + 1)).Select(i => start.Date.AddDays(i))
                .Select(date => (Date: date, Hours: calculator.GetWorkingHours(date)))
                .Select(d => new CalendarDayDto { Date = d.Date, IsWorkingDay = d.Hours != null, Start = d.Hours?.Start, End = d.Hours?.End });
            return new CalendarDto { Id = calendar.Id, Name = calendar.Name, Days = days.ToList() };
        }

        public async Task<List<CalendarListItem>> GetProjectCalendarsAsync(int projectId, CancellationToken cancellationToken)
        {
            return await _context.Calendars.Where(c => c.ProjectId == projectId).OrderBy(c => c.Name)
                .Select(c => new CalendarListItem { Id = c.Id, Name = c.Name, IsDefault = c.IsDefault }).ToListAsync(cancellationToken);
        }

        public async Task<int?> FindCalendarAsync(int projectId, string name, CancellationToken cancellationToken)
        {
            // Names are matched exactly. If several calendars share the name, the first one found
            // is returned; none gives null.
            return await _context.Calendars.Where(c => c.ProjectId == projectId && c.Name == name).Select(c => (int?)c.Id).FirstOrDefaultAsync(cancellationToken);
        }

        public async Task<int?> FindCalendarTemplateAsync(string name, CancellationToken cancellationToken)
        {
            return await _context.Calendars.Where(c => c.IsTemplate && c.Name == name).Select(c => (int?)c.Id).FirstOrDefaultAsync(cancellationToken);
        }

        public async Task<int?> FindExceptionAsync(int calendarId, string name, CancellationToken cancellationToken)
        {
            return await _context.CalendarExceptions.Where(e => e.CalendarId == calendarId && e.Name == name).Select(e => (int?)e.Id).FirstOrDefaultAsync(cancellationToken);
        }

        /// <summary>
        /// The project's default calendar; the system calendar while the project has none.
        /// </summary>
        public async Task<CalendarListItem> GetProjectDefaultCalendarAsync(int projectId, CancellationToken cancellationToken)
        {
            // Falls back to the system calendar, so the item is reported with IsDefault true even
            // when the project has no default of its own.
            var id = await GetProjectCalendarIdAsync(projectId, cancellationToken);
            return await _context.Calendars.Where(c => c.Id == id).Select(c => new CalendarListItem { Id = c.Id, Name = c.Name, IsDefault = true }).FirstAsync(cancellationToken);
        }

        /// <summary>
        /// Makes one of the project's calendars its default; the system calendar makes the project have none of its own.
        /// </summary>
        public async Task SetProjectDefaultCalendarAsync(int projectId, int calendarId, CancellationToken cancellationToken)
        {
            var calendars = await _context.Calendars.Where(c => c.ProjectId == projectId).ToListAsync(cancellationToken);
            // The system calendar id is looked up only when the id is not one of the project's own
            // calendars. Any other id is rejected.
            if (calendars.All(c => c.Id != calendarId) && calendarId != await GetSystemCalendarIdAsync(cancellationToken))
                throw new NotFoundEntityException("Calendar is not found");
            // When the system calendar is chosen, no project calendar matches, so all lose the
            // flag. GetProjectCalendarIdAsync then falls back to the system calendar.
            calendars.ForEach(c => c.IsDefault = c.Id == calendarId);
            await _context.SaveChangesAsync(cancellationToken);
        }

        public async Task CreateCalendarTemplateAsync(int calendarId, string name, string description, CancellationToken cancellationToken)
        {
            var calendar = await FindCalendarAsync(calendarId, true, cancellationToken);
            // The new template gets no project. Exceptions were loaded above because Copy reads
            // them.
            _context.Calendars.Add(Copy(calendar, new Calendar { Name = name, Description = description, IsTemplate = true }));
            await _context.SaveChangesAsync(cancellationToken);
        }

        public async Task DeleteCalendarTemplateAsync(int templateId, CancellationToken cancellationToken)
        {
            if (await _context.Calendars.Where(c => c.Id == templateId && c.IsTemplate).ExecuteDeleteAsync(cancellationToken) == 0)
                throw new NotFoundEntityException("Calendar template is not found");
        }

        public async Task DeleteCalendarAsync(int calendarId, CancellationToken cancellationToken)
        {
            // The filter on a non-null project means the system calendar and templates can never
            // be deleted through this method.
            if (await _context.Calendars.Where(c => c.Id == calendarId && c.ProjectId != null).ExecuteDeleteAsync(cancellationToken) == 0)
                throw new NotFoundEntityException("Calendar is not found");
        }

        public async Task<List<CalendarTemplateListItem>> GetCalendarTemplatesAsync(bool includeSystemCalendar, CancellationToken cancellationToken)
        {
            // Makes sure the system calendar exists before the list is read, so it always appears
            // when asked for.
            if (includeSystemCalendar)
                await GetSystemCalendarIdAsync(cancellationToken);
            // && binds tighter than ||, so the filter is any template, or any calendar without a
            // project when the system calendar is requested. Ordering by IsTemplate puts the
            // system calendar (false) first.
            return await _context.Calendars.Where(c => c.IsTemplate || includeSystemCalendar && c.ProjectId == null)
                .OrderBy(c => c.IsTemplate).ThenBy(c => c.Name)
                .Select(c => new CalendarTemplateListItem { Id = c.Id, Name = c.Name, Description = c.Description, IsSystem = !c.IsTemplate })
                .ToListAsync(cancellationToken);
        }

        /// <summary>
        /// Copies the template (or the system calendar) into the project calendar of that name, made anew or
        /// replaced, and makes it the project's default.
        /// </summary>
        public async Task ApplyCalendarTemplateAsync(int projectId, int templateId, CancellationToken cancellationToken, string calendarName = null)
        {
            // Requiring no project accepts both templates and the system calendar. Exceptions are
            // included because Copy reads them.
            var template = await _context.Calendars.Include(c => c.Exceptions).FirstOrDefaultAsync(c => c.Id == templateId && c.ProjectId == null, cancellationToken)
                ?? throw new NotFoundEntityException("Calendar template is not found");
            await FindProjectAsync(projectId, cancellationToken);
            var name = calendarName ?? template.Name;
            // The project's calendars are loaded with their exceptions, so Copy replaces
            // collections that are already tracked.
            var calendars = await _context.Calendars.Include(c => c.Exceptions).Where(c => c.ProjectId == projectId).ToListAsync(cancellationToken);
            var calendar = calendars.FirstOrDefault(c => c.Name == name);
            if (calendar == null)
            {
                // The new calendar is also put in the local list, so the ForEach below marks it as
                // the only default.
                calendars.Add(calendar = new Calendar { ProjectId = projectId, Name = name });
                _context.Calendars.Add(calendar);
            }
            Copy(template, calendar);
            calendars.ForEach(c => c.IsDefault = c == calendar);
            await _context.SaveChangesAsync(cancellationToken);
        }

        /// <summary>
        /// A project calendar copied from dto.TemplateId (a template or any calendar), else from the system calendar.
        /// </summary>
        public async Task<int> CreateCalendarAsync(CreateCalendardDto dto, CancellationToken cancellationToken)
        {
            await FindProjectAsync(dto.ProjectId, cancellationToken);
            // A null TemplateId means the copy is made from the system calendar. Any existing
            // calendar id is accepted as a source, including another project's calendar.
            var source = await FindCalendarAsync(dto.TemplateId ?? await GetSystemCalendarIdAsync(cancellationToken), true, cancellationToken);
            var calendar = Copy(source, new Calendar { ProjectId = dto.ProjectId, Name = dto.Name });
            _context.Calendars.Add(calendar);
            await _context.SaveChangesAsync(cancellationToken);
            return calendar.Id;
        }

        private async Task<Calendar> FindCalendarAsync(int calendarId, bool withExceptions, CancellationToken cancellationToken)
        {
            // Callers that copy a calendar or compute working time pass true, since both need the
            // exceptions.
            IQueryable<Calendar> calendars = withExceptions ? _context.Calendars.Include(c => c.Exceptions) : _context.Calendars;
            return await calendars.FirstOrDefaultAsync(c => c.Id == calendarId, cancellationToken)
                ?? throw new NotFoundEntityException("Calendar is not found");
        }

        private async Task FindProjectAsync(int projectId, CancellationToken cancellationToken)
        {
            if (!await _context.Projects.AnyAsync(p => p.Id == projectId, cancellationToken))
                throw new NotFoundEntityException("Project is not found");
        }

        private async Task<int> GetProjectCalendarIdAsync(int projectId, CancellationToken cancellationToken)
        {
            // The cast to int? turns "no default calendar" into null rather than 0, which triggers
            // the fallback to the system calendar.
            return await _context.Calendars.Where(c => c.ProjectId == projectId && c.IsDefault).Select(c => (int?)c.Id).FirstOrDefaultAsync(cancellationToken)
                ?? await GetSystemCalendarIdAsync(cancellationToken);
        }

        private async Task<CalendarException> FindExceptionAsync(int exceptionId, CancellationToken cancellationToken)
        {
            return await _context.CalendarExceptions.FirstOrDefaultAsync(e => e.Id == exceptionId, cancellationToken)
                ?? throw new NotFoundEntityException("Calendar exception is not found");
        }

        private async Task<CalendarExceptionDto> SaveExceptionAsync(CalendarException exception, CalendarExceptionDto dto, CancellationToken cancellationToken)
        {
            exception.Name = dto.Name;
            exception.Type = dto.Type;
            exception.StartDate = dto.StartDate.Date;
            // Dates lose their time of day, and an end before the start is clamped to the start.
            // Start 10 May with end 8 May stores 10 May for both. StartTime and EndTime are kept
            // as given.
            exception.EndDate = dto.EndDate < dto.StartDate ? dto.StartDate.Date : dto.EndDate.Date;
            exception.StartTime = dto.StartTime;
            exception.EndTime = dto.EndTime;
            await _context.SaveChangesAsync(cancellationToken);
            return ToDto(exception);
        }

        private static CalendarExceptionDto ToDto(CalendarException e)
        {
            return new CalendarExceptionDto { Id = e.Id, Name = e.Name, Type = e.Type, StartDate = e.StartDate, EndDate = e.EndDate, StartTime = e.StartTime, EndTime = e.EndTime };
        }

        /// <summary>
        /// New WorkingDay and CalendarException objects are built, so the source's rows are never
        /// shared. Ids are unset, so they are inserted as new rows. Returns the target so calls can
        /// chain.
        /// </summary>
        private static Calendar Copy(Calendar source, Calendar target)
        {
            target.WorkingDays = source.WorkingDays.Select(d => new WorkingDay { Day = d.Day, Start = d.Start, End = d.End }).ToList();
            target.Exceptions = source.Exceptions.Select(e => new CalendarException
            {
                Name = e.Name, Type = e.Type, StartDate = e.StartDate, EndDate = e.EndDate, StartTime = e.StartTime, EndTime = e.EndTime
            }).ToList();
            return target;
        }

        #endregion
        #region Metrics

        /// <summary>
        /// The list attributes of the order type, with their values, that a metric may apply by.
        /// </summary>
        public async Task<List<SlaAttributeInfo>> GetDropdownListAttributesAsync(int orderTypeId, CancellationToken cancellationToken)
        {
            var orderType = await FindOrderTypeAsync(orderTypeId, cancellationToken);
            // Only List-type attributes of the order type's object template are returned, in
            // display order.
            var attributes = await _context.AttTemplates.Where(a => a.ObjTemplateId == orderType.ObjTemplateId && a.Type == AttributeType.List)
                .OrderBy(a => a.DisplayOrder).ToListAsync(cancellationToken);
            var domains = attributes.Select(a => a.Domain).ToList();
            // All the dictionaries are fetched in one query by domain name. An attribute whose
            // domain has no dictionary gets an empty value list.
            var dictionaries = await _context.DataDictionaries.Include(d => d.Values).Where(d => domains.Contains(d.Name)).ToListAsync(cancellationToken);
            return attributes.Select(a => new SlaAttributeInfo
            {
                Name = a.Name,
                DisplayName = a.DisplayName,
                Values = dictionaries.FirstOrDefault(d => d.Name == a.Domain)?.Values.OrderBy(v => v.DisplayOrder).Select(v => v.Value).ToList() ?? new List<string>()
            }).ToList();
        }

        public async Task<List<SlaMetricsListItem>> GetSlaMetricsListAsync(int projectId, CancellationToken cancellationToken)
        {
            return await MetricsListItems(t => t.ProjectId == projectId).ToListAsync(cancellationToken);
        }

        /// <summary>
        /// An order type has at most one set of SLA metrics.
        /// </summary>
        public async Task<SlaMetricsDto> CreateSlaMetrics(CreateSlaMetricsDto dto, CancellationToken cancellationToken)
        {
            await FindOrderTypeAsync(dto.OrderTypeId, cancellationToken);
            // The one-set-per-order-type rule is checked only here; ApplySlaMetricsTemplate
            // updates the existing set instead.
            if (await _context.SlaMetrics.AnyAsync(m => m.OrderTypeId == dto.OrderTypeId, cancellationToken))
                throw new BusinesException("The order type already has SLA metrics");
            // Only the metric list goes into Structure. Draft starts as null.
            var metrics = new SlaMetrics { OrderTypeId = dto.OrderTypeId, CalendarId = dto.CalendarId, Structure = JsonConvert.SerializeObject(dto.Metrics) };
            _context.SlaMetrics.Add(metrics);
            await _context.SaveChangesAsync(cancellationToken);
            return ToDto(metrics, false);
        }

        /// <summary>
        /// The metrics of the order type as they are being edited: the draft if there is one, else the actual structure.
        /// </summary>
        public async Task<SlaMetricsDto> GetSlaMetrics(int orderTypeId, CancellationToken cancellationToken)
        {
            var metrics = await FindSlaMetricsAsync(orderTypeId, cancellationToken);
            // When a draft exists, the whole draft DTO is returned, including its calendar, rather
            // than the applied structure.
            return ToDto(metrics, metrics.Draft != null);
        }

        public async Task<SlaMetricsListItem> FindSlaMetricsByOrderType(int orderTypeId, CancellationToken cancellationToken)
        {
            return await MetricsListItems(t => t.Id == orderTypeId).FirstOrDefaultAsync(cancellationToken);
        }

        public async Task DeleteSlaMetricsAsync(int orderTypeId, CancellationToken cancellationToken)
        {
            if (await _context.SlaMetrics.Where(m => m.OrderTypeId == orderTypeId).ExecuteDeleteAsync(cancellationToken) == 0)
                throw new NotFoundEntityException("SLA metrics are not found");
        }

        public async Task<SlaMetricsDto> SaveMetricsAsDraft(SlaMetricsDto dto, CancellationToken cancellationToken)
        {
            return await SaveMetricsAsync(dto, true, cancellationToken);
        }

        public async Task<SlaMetricsDto> ApplyChangesSlaMetrics(SlaMetricsDto dto, CancellationToken cancellationToken)
        {
            return await SaveMetricsAsync(dto, false, cancellationToken);
        }

        public async Task<SlaMetricsDto> DiscardChangesSlaMetrics(int orderTypeId, CancellationToken cancellationToken)
        {
            var metrics = await FindSlaMetricsAsync(orderTypeId, cancellationToken);
            // Only the draft is dropped; the applied Structure and calendar stay as they were.
            metrics.Draft = null;
            await _context.SaveChangesAsync(cancellationToken);
            return ToDto(metrics, false);
        }

        public async Task<ListItem> CreateSlaMetricsTemplate(string templateName, SlaMetricsDto dto, CancellationToken cancellationToken)
        {
            // A template keeps only the metric list; the calendar is not part of it.
            var template = new SlaMetricsTemplate { Name = templateName, Structure = JsonConvert.SerializeObject(dto.Metrics) };
            _context.SlaMetricsTemplates.Add(template);
            await _context.SaveChangesAsync(cancellationToken);
            return new ListItem(template.Id, template.Name);
        }

        public async Task<List<ListItem>> GetSlaMetricsTemplates(CancellationToken cancellationToken)
        {
            return await _context.SlaMetricsTemplates.OrderBy(t => t.Name).Select(t => new ListItem(t.Id, t.Name)).ToListAsync(cancellationToken);
        }

        /// <summary>
        /// The template's structure becomes the order type's actual metrics, made anew or replacing the ones it has.
        /// </summary>
        public async Task<SlaMetricsDto> ApplySlaMetricsTemplate(int templateId, int orderTypeId, int? calendarId, CancellationToken cancellationToken)
        {
            var template = await _context.SlaMetricsTemplates.FirstOrDefaultAsync(t => t.Id == templateId, cancellationToken)
                ?? throw new NotFoundEntityException("SLA metrics template is not found");
            await FindOrderTypeAsync(orderTypeId, cancellationToken);
            var metrics = await _context.SlaMetrics.FirstOrDefaultAsync(m => m.OrderTypeId == orderTypeId, cancellationToken);
            // Creates the metric set when the order type has none; otherwise the existing row is
            // overwritten.
            if (metrics == null)
                _context.SlaMetrics.Add(metrics = new SlaMetrics { OrderTypeId = orderTypeId });
            // Replaced even with null. A null calendar makes orders use their project's default
            // calendar.
            metrics.CalendarId = calendarId;
            metrics.Structure = template.Structure;
            metrics.Draft = null;
            await _context.SaveChangesAsync(cancellationToken);
            return ToDto(metrics, false);
        }

        public async Task DeleteSlaMetricsTemplateAsync(int templateId, CancellationToken cancellationToken)
        {
            if (await _context.SlaMetricsTemplates.Where(t => t.Id == templateId).ExecuteDeleteAsync(cancellationToken) == 0)
                throw new NotFoundEntityException("SLA metrics template is not found");
        }

        public async Task<ListItem> FindSlaMetricsTemplateByName(string templateName, CancellationToken cancellationToken)
        {
            return await _context.SlaMetricsTemplates.Where(t => t.Name == templateName).Select(t => new ListItem(t.Id, t.Name)).FirstOrDefaultAsync(cancellationToken);
        }

        /// <summary>
        /// True if the changes against the actual metrics are minor: only names, which change no order's SLA;
        /// false if there are no metrics.
        /// </summary>
        public async Task<bool> CheckMetrics(SlaMetricsDto dto, CancellationToken cancellationToken)
        {
            var metrics = await _context.SlaMetrics.FirstOrDefaultAsync(m => m.OrderTypeId == dto.OrderTypeId, cancellationToken);
            if (metrics == null)
                return false;
            var actual = JsonConvert.DeserializeObject<List<SlaMetricDto>>(metrics.Structure);
            // Returns false when the calendar differs, the metric count differs, or any pair
            // differs in a measured field. Pairs are compared by position, so reordering otherwise
            // identical metrics counts as a real change. Renaming a metric keeps the result true.
            return metrics.CalendarId == dto.CalendarId && actual.Count == dto.Metrics.Count
                && actual.Zip(dto.Metrics).All(p => MeasuredPart(p.First) == MeasuredPart(p.Second));
        }

        /// <summary>
        /// Rewrites the actual metrics and drops the draft; orders' SLA is measured anew by the new structure.
        /// </summary>
        public async Task<SlaMetricsDto> UpdateMetricsStructure(SlaMetricsDto dto, CancellationToken cancellationToken)
        {
            return await SaveMetricsAsync(dto, false, cancellationToken);
        }

        /// <summary>
        /// An inner join with the filtered order types, so order types without metrics are left
        /// out. HasDraft tells whether a pending draft exists.
        /// </summary>
        private IQueryable<SlaMetricsListItem> MetricsListItems(Expression<Func<OrderType, bool>> orderTypes) =>
            from m in _context.SlaMetrics
            join t in _context.OrderTypes.Where(orderTypes) on m.OrderTypeId equals t.Id
            orderby t.Name
            select new SlaMetricsListItem { Id = m.Id, OrderTypeId = t.Id, OrderTypeName = t.Name, HasDraft = m.Draft != null };

        private async Task<OrderType> FindOrderTypeAsync(int orderTypeId, CancellationToken cancellationToken)
        {
            return await _context.OrderTypes.FirstOrDefaultAsync(t => t.Id == orderTypeId && !t.IsRemoved, cancellationToken)
                ?? throw new NotFoundEntityException("Order type is not found");
        }

        private async Task<SlaMetrics> FindSlaMetricsAsync(int orderTypeId, CancellationToken cancellationToken)
        {
            return await _context.SlaMetrics.FirstOrDefaultAsync(m => m.OrderTypeId == orderTypeId, cancellationToken)
                ?? throw new NotFoundEntityException("SLA metrics are not found");
        }

        /// <summary>
        /// A draft stores the whole DTO in Draft and leaves Structure and the calendar alone.
        /// Applying clears Draft and replaces both. The metric set must already exist in either
        /// case.
        /// </summary>
        private async Task<SlaMetricsDto> SaveMetricsAsync(SlaMetricsDto dto, bool draft, CancellationToken cancellationToken)
        {
            var metrics = await FindSlaMetricsAsync(dto.OrderTypeId, cancellationToken);
            metrics.Draft = draft ? JsonConvert.SerializeObject(dto) : null;
            if (!draft)
            {
                metrics.CalendarId = dto.CalendarId;
                metrics.Structure = JsonConvert.SerializeObject(dto.Metrics);
            }
            await _context.SaveChangesAsync(cancellationToken);
            return ToDto(metrics, draft);
        }

        private static SlaMetricsDto ToDto(SlaMetrics metrics, bool draft)
        {
            // The draft path reads everything from the Draft JSON, then overwrites the id, order
            // type id and draft flag from the row.
            var dto = draft ? JsonConvert.DeserializeObject<SlaMetricsDto>(metrics.Draft) : new SlaMetricsDto
            {
                CalendarId = metrics.CalendarId,
                Metrics = JsonConvert.DeserializeObject<List<SlaMetricDto>>(metrics.Structure)
            };
            dto.Id = metrics.Id;
            dto.OrderTypeId = metrics.OrderTypeId;
            dto.IsDraft = draft;
            return dto;
        }

        private static string MeasuredPart(SlaMetricDto metric)
        {
            // Only the fields that change measuring are serialized, so Name is ignored. The
            // anonymous type fixes the property order, so equal values give equal strings.
            return JsonConvert.SerializeObject(new { metric.TargetHours, metric.Attribute, metric.AttributeValue, metric.Statuses });
        }

        #endregion

        #region Orders

        public async Task<OrderSlaMetricsDto> GetOrderSlaMetrics(int orderId, CancellationToken cancellationToken)
        {
            var (order, calendarId, metrics) = await GetOrderMetricsAsync(orderId, cancellationToken);
            return new OrderSlaMetricsDto { OrderId = order.Id, CalendarId = calendarId, Metrics = metrics };
        }

        /// <summary>
        /// The order's SLA measured now, in working time of its calendar, from its status history; withMetrics adds
        /// the state of each metric.
        /// </summary>
        public async Task<OrderSlaStatusDto> GetOrderSlaStatus(int orderId, CancellationToken cancellationToken, bool withMetrics)
        {
            var (order, calendarId, metrics) = await GetOrderMetricsAsync(orderId, cancellationToken);
            var calculator = new WorkingTimeCalculator(await FindCalendarAsync(calendarId, true, cancellationToken));
            // Entries are ordered by time and then by id, so changes with the same timestamp keep
            // their insertion order.
            var changes = await _context.History
                .Where(h => h.Subject == ActionSubjectType.Order && h.EntityId == order.Id && h.Action == HistoryAction.StatusChanged)
                .OrderBy(h => h.CreationDate).ThenBy(h => h.Id).ToListAsync(cancellationToken);
            var now = DateTime.UtcNow;
            // The timeline starts at order creation with the status held before the first change
            // (its OldValue), or the current status if it never changed. Created 09:00 as "New",
            // then "Work" at 10:00 and "Done" at 12:00, gives (09:00 New), (10:00 Work), (12:00
            // Done).
            var timeline = changes.Select(h => (At: h.CreationDate, Status: h.NewValue))
                .Prepend((At: order.Created, Status: changes.FirstOrDefault()?.OldValue ?? order.Status.Name)).ToList();
            var results = metrics.Select(m => Measure(m, timeline, calculator, now)).ToList();
            return new OrderSlaStatusDto
            {
                OrderId = order.Id,
                State = OverallStates.Where(s => results.Any(r => r.State == s)).Select(s => (SlaState?)s).FirstOrDefault(),
                TargetDate = results.Min(r => r.TargetDate),
                DueDate = order.DueDate,
                Metrics = withMetrics ? results : null
            };
        }

        /// <summary>
        /// Sets the order's due date as given, with no time-zone conversion.
        /// </summary>
        public async Task SetDueDate(int orderId, DateTime dueDate, CancellationToken cancellationToken)
        {
            var order = await _context.Orders.FirstOrDefaultAsync(o => o.Id == orderId, cancellationToken)
                ?? throw new NotFoundEntityException("Order is not found");
            order.DueDate = dueDate;
            await _context.SaveChangesAsync(cancellationToken);
        }

        /// <summary>
        /// Priority order for the overall state, most urgent first.
        /// </summary>
        private static readonly SlaState[] OverallStates = { SlaState.Violated, SlaState.InProgress, SlaState.Paused, SlaState.Met, SlaState.NotStarted };

        /// <summary>
        /// The order, its calendar (the metrics' own, else the project's default) and the metrics that apply to it.
        /// </summary>
        private async Task<(TabOrder Order, int CalendarId, List<SlaMetricDto> Metrics)> GetOrderMetricsAsync(int orderId, CancellationToken cancellationToken)
        {
            // The status is loaded for its name, which seeds the timeline, and the values with
            // their attributes for metric filtering.
            var order = await _context.Orders.Include(o => o.Status).Include(o => o.Values).ThenInclude(v => v.Attribute)
                .FirstOrDefaultAsync(o => o.Id == orderId, cancellationToken) ?? throw new NotFoundEntityException("Order is not found");
            var sla = await _context.SlaMetrics.FirstOrDefaultAsync(m => m.OrderTypeId == order.OrderTypeId, cancellationToken);
            // A calendar set on the metric set wins. Otherwise the project's default is used, and
            // failing that the system calendar.
            var calendarId = sla?.CalendarId ?? await GetProjectCalendarIdAsync(order.ProjectId, cancellationToken);
            // Each stored JSON value is parsed and turned back to text, so a JSON string "High"
            // compares as High. ToDictionary throws if an attribute name repeats.
            var values = order.Values.ToDictionary(v => v.Attribute.Name, v => JToken.Parse(v.Value).ToString());
            var metrics = sla == null ? new List<SlaMetricDto>() : JsonConvert.DeserializeObject<List<SlaMetricDto>>(sla.Structure)
                .Where(m => m.Attribute == null || values.GetValueOrDefault(m.Attribute) == m.AttributeValue).ToList();
            return (order, calendarId, metrics);
        }

        /// <summary>
        /// Walks the status timeline: entering a Start status starts or resumes the clock, Pause stops it for a while,
        /// Stop (once started) ends the metric; working time counts while the clock runs.
        /// </summary>
        private static OrderSlaMetricStatusDto Measure(SlaMetricDto metric, List<(DateTime At, string Status)> timeline, WorkingTimeCalculator calculator, DateTime now)
        {
            var result = new OrderSlaMetricStatusDto { Name = metric.Name, TargetHours = metric.TargetHours };
            var elapsed = TimeSpan.Zero;
            var running = false;
            // The loop ends early once a Stop is recorded, so later statuses cannot restart the
            // metric.
            for (var i = 0; i < timeline.Count && result.StopDate == null; i++)
            {
                // A status the metric does not list gives a null state and matches no case, so the
                // clock keeps whatever state it had.
                switch (metric.Statuses.FirstOrDefault(s => s.Status == timeline[i].Status)?.State)
                {
                    case SlaTrackerState.Start:
                        // ??= keeps the first start. A Start after a Pause resumes the clock
                        // without moving StartDate.
                        result.StartDate ??= timeline[i].At;
                        running = true;
                        break;
                    case SlaTrackerState.Pause:
                        running = false;
                        break;
                    // A Stop seen before any Start is ignored.
                    case SlaTrackerState.Stop when result.StartDate != null:
                        result.StopDate = timeline[i].At;
                        running = false;
                        break;
                }
                if (running)
                    elapsed += calculator.GetWorkingTime(timeline[i].At, i + 1 < timeline.Count ? timeline[i + 1].At : now);
            }
            var target = TimeSpan.FromHours(metric.TargetHours);
            result.ElapsedHours = elapsed.TotalHours;
            // Checked in order: never started, then elapsed beyond target (even after a Stop),
            // then stopped, then running, else paused. With a 4-hour target, the 2 hours above
            // give Met. Exactly reaching the target is not Violated.
            result.State = result.StartDate == null ? SlaState.NotStarted : elapsed > target ? SlaState.Violated
                : result.StopDate != null ? SlaState.Met : running ? SlaState.InProgress : SlaState.Paused;
            if (result.State == SlaState.InProgress)
                result.TargetDate = calculator.AddWorkingTime(now, target - elapsed);
            return result;
        }

        #endregion
    }
}
