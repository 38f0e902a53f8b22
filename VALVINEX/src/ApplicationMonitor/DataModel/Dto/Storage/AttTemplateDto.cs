using System.Collections.Generic;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Core;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Storage
{
    public class AttTemplateDto : ActionData
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public AttributeType Type { get; set; }
        public bool IsRequired { get; set; }
        public bool IsHidden { get; set; }
        public string DefaultValue { get; set; }
        public int DisplayOrder { get; set; }

        /// <summary>
        /// The dictionary (api/Data/domain/{domain}) a list attribute chooses from; set by the service.
        /// </summary>
        public string Domain { get; set; }

        /// <summary>
        /// Values of a list attribute, written into its dictionary when given.
        /// </summary>
        public List<string> Values { get; set; }
    }
}
