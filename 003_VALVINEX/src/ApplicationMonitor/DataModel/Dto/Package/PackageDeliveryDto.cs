namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Package
{
    public class PackageDeliveryDto
    {
    }

    public class PackageDeliveryFoldersStructureDto
    {
    }

    public class PackageDeliveryShortDto
    {
    }

    public class PackageDeliveryUpdateDto
    {
    }

    public class PackageFolderAttributeDto
    {
    }
}
