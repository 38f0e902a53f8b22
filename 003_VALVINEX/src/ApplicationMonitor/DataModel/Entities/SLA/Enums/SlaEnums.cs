namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.SLA.Enums
{
    public enum CalendarExceptionType
    {
    }

    public enum SlaTrackerState
    {
    }
}
