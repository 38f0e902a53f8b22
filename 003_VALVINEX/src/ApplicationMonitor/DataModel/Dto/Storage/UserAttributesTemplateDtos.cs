namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Storage
{
    public class CreateUserAttributesTemplateDto
    {
    }

    public class ApplyAttributesTemplateResult
    {
    }
}
