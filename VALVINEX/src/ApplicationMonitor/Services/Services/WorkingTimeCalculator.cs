using System;
using System.Collections.Generic;
using System.Linq;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.SLA;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.SLA.Enums;

namespace Tordadex.VALVINEX.ApplicationMonitor.Services.Services
{
    /// <summary>
    /// Working time of a calendar: its weekly working hours, overridden day by day by its exceptions.
    /// </summary>
    public class WorkingTimeCalculator
    {
        private const int SearchDays = 3660;
        private readonly List<WorkingDay> _week;
        private readonly List<CalendarException> _exceptions;

        public WorkingTimeCalculator(Calendar calendar)
        {
            _week = calendar.WorkingDays;
            _exceptions = calendar.Exceptions;
        }

        /// <summary>
        /// The working hours of the date, or null for a day off.
        /// </summary>
        public (TimeSpan Start, TimeSpan End)? GetWorkingHours(DateTime date)
        {
            var exception = _exceptions.LastOrDefault(e => e.StartDate.Date <= date.Date && date.Date <= e.EndDate.Date);
            var day = _week.FirstOrDefault(d => d.Day == date.DayOfWeek);
            if (exception?.Type == CalendarExceptionType.Holiday || exception == null && day == null)
                return null;
            if (exception == null)
                return (day.Start, day.End);
            var usual = day ?? _week.FirstOrDefault() ?? new WorkingDay { Start = TimeSpan.FromHours(9), End = TimeSpan.FromHours(18) };
            return (exception.StartTime ?? usual.Start, exception.EndTime ?? usual.End);
        }

        public TimeSpan GetWorkingTime(DateTime from, DateTime to)
        {
            var total = TimeSpan.Zero;
            for (var day = from.Date; day < to; day = day.AddDays(1))
            {
                if (GetWorkingHours(day) is not { } hours)
                    continue;
                var start = Max(from, day + hours.Start);
                var end = Min(to, day + hours.End);
                if (end > start)
                    total += end - start;
            }
            return total;
        }

        /// <summary>
        /// The moment when the given working time, counted from the start, runs out; null if the calendar has no working time for ten years.
        /// </summary>
        public DateTime? AddWorkingTime(DateTime from, TimeSpan duration)
        {
            for (var day = from.Date; day < from.Date.AddDays(SearchDays); day = day.AddDays(1))
            {
                if (GetWorkingHours(day) is not { } hours)
                    continue;
                var start = Max(from, day + hours.Start);
                var end = day + hours.End;
                if (end <= start)
                    continue;
                if (start + duration <= end)
                    return start + duration;
                duration -= end - start;
            }
            return null;
        }

        private static DateTime Min(DateTime a, DateTime b) => a < b ? a : b;

        private static DateTime Max(DateTime a, DateTime b) => a > b ? a : b;
    }
}
