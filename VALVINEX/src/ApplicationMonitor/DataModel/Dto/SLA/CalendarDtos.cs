using System;
using System.Collections.Generic;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.SLA;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.SLA.Enums;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.SLA
{
    /// <summary>
    /// The working days of the week with their hours; a day not listed is a day off.
    /// </summary>
    public class WorkingHoursDto
    {
        public List<WorkingDay> Days { get; set; } = new List<WorkingDay>();
    }

    public class CalendarExceptionListItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public CalendarExceptionType Type { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }

    public class CalendarExceptionDto : CalendarExceptionListItem
    {
        public TimeSpan? StartTime { get; set; }
        public TimeSpan? EndTime { get; set; }
    }

    public class CalendarDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public List<CalendarDayDto> Days { get; set; }
    }

    public class CalendarDayDto
    {
        public DateTime Date { get; set; }
        public bool IsWorkingDay { get; set; }
        public TimeSpan? Start { get; set; }
        public TimeSpan? End { get; set; }
    }

    public class CalendarListItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsDefault { get; set; }
    }

    public class CalendarTemplateListItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsSystem { get; set; }
    }

    /// <summary>
    /// A new project calendar, copied from TemplateId (a template or a calendar) or else from the system calendar.
    /// </summary>
    public class CreateCalendardDto
    {
        public int ProjectId { get; set; }
        public string Name { get; set; }
        public int? TemplateId { get; set; }
    }
}
