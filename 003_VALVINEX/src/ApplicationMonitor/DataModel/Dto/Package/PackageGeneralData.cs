using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Core;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Package
{
    public class PackageGeneralData : ActionData
    {
    }

    public class PackageObject : ActionData
    {
    }
}
