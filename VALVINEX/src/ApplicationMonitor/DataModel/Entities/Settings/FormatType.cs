/*
 * Names the two format settings, date and time, that SystemSettings stores as strings.
 */
namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Settings
{
    public enum FormatType
    {
        DateFormat,
        TimeFormat
    }
}
