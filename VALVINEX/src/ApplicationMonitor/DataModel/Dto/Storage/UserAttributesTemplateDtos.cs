using System.Collections.Generic;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Storage
{
    /// <summary>
    /// A user attribute template made of copies of the attributes with the given ids.
    /// </summary>
    public class CreateUserAttributesTemplateDto
    {
        public string Name { get; set; }
        public int[] AttributeIds { get; set; }
    }

    public class ApplyAttributesTemplateResult
    {
        public List<string> Added { get; set; } = new List<string>();

        /// <summary>
        /// Names the object template already had.
        /// </summary>
        public List<string> Skipped { get; set; } = new List<string>();
    }
}
