using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Core;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Storage
{
    public class AttTemplateDto : ActionData
    {
        public bool IsRequired { get; set; }
    }
}
