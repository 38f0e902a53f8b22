namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Workflow
{
    public class OrderTemplateDto
    {
    }

    public class OrderTransitionDto
    {
    }
}
