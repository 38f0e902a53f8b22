namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.SLA.Enums
{
    public enum CalendarExceptionType
    {
        Holiday,
        WorkingDay
    }

    /// <summary>
    /// What entering a status does to an SLA metric's clock; a status with no state leaves the clock as it is.
    /// </summary>
    public enum SlaTrackerState
    {
        Start,
        Pause,
        Stop
    }
}
