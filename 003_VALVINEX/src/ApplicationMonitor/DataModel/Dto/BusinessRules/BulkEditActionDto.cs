namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.BusinessRules
{
    public class BulkEditActionDto
    {
    }

    public class BulkEditOrderExecutionResultDto
    {
    }
}
