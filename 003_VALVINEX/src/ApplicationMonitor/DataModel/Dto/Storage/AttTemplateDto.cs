using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Core;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Storage
{
    public class AttTemplateDto : ActionData
    {
        public string Name { get; set; }
        public bool IsRequired { get; set; }
        public bool IsHidden { get; set; }
        public string DefaultValue { get; set; }
    }
}
