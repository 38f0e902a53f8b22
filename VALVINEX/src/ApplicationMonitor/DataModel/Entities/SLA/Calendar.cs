using System;
using System.Collections.Generic;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.SLA.Enums;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.SLA
{
    /// <summary>
    /// A working calendar: the system calendar (no project), a project calendar, or a template (IsTemplate).
    /// </summary>
    public class Calendar
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int? ProjectId { get; set; }
        public bool IsTemplate { get; set; }
        public bool IsDefault { get; set; }
        public List<WorkingDay> WorkingDays { get; set; } = new List<WorkingDay>();
        public List<CalendarException> Exceptions { get; set; } = new List<CalendarException>();
    }

    public class WorkingDay
    {
        public DayOfWeek Day { get; set; }
        public TimeSpan Start { get; set; }
        public TimeSpan End { get; set; }
    }

    /// <summary>
    /// Holiday or extra working day over StartDate..EndDate (whole days); an extra working day works StartTime..EndTime.
    /// </summary>
    public class CalendarException
    {
        public int Id { get; set; }
        public int CalendarId { get; set; }
        public string Name { get; set; }
        public CalendarExceptionType Type { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public TimeSpan? StartTime { get; set; }
        public TimeSpan? EndTime { get; set; }
    }
}
