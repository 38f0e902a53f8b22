namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Package
{
    public class PackageDto
    {
    }

    public class PackageData
    {
    }

    public class PackageShortData
    {
    }
}
