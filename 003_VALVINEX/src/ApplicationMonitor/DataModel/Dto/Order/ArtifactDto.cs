using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Order;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Order
{
    public class ArtifactDto
    {
        public ArtifactType Type { get; set; }
    }

    public class ArtifactListItem
    {
    }
}
