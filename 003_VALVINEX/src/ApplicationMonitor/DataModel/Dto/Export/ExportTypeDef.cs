namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Export
{
    public class ExportTypeDef
    {
    }
}
