namespace Tordadex.VALVINEX.ApplicationMonitor.Svc.Model
{
    public enum SlaState
    {
    }
}
