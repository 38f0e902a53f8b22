namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.PublicApi
{
    public class PublicApiProjectListItem
    {
    }

    public class PublicApiUserListItem
    {
    }

    public class PublicApiOrderTypeDto
    {
    }

    public class PublicApiAttributeTemplateDto
    {
    }

    public class PublicApiOrderStatusDto
    {
    }

    public class PublicApiOrderListItem
    {
    }

    public class PublicApiOrderDto
    {
    }

    public class PublicApiOrderSlaDto
    {
    }
}
