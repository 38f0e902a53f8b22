namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Common
{
    public class TableConfigDto
    {
    }
}
