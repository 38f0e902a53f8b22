namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.SLA
{
    public class WorkingHoursDto
    {
    }

    public class CalendarExceptionListItem
    {
    }

    public class CalendarExceptionDto
    {
    }

    public class CalendarDto
    {
    }

    public class CalendarListItem
    {
    }

    public class CalendarTemplateListItem
    {
    }

    public class CreateCalendardDto
    {
    }
}
