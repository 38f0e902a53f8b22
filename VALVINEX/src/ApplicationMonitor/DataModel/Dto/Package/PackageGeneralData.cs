/*
 * The fixed general fields of a package, and a payload of changed attribute values, both carried
 * as ActionData.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Core;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Package
{
    public class PackageGeneralData : ActionData
    {
        /// <summary>
        /// ProjectId is the project the package belongs to.
        /// </summary>
        public int ProjectId { get; set; }
        public string Name { get; set; }
        public string PackagingTechnology { get; set; }
        public string SupportedOs { get; set; }
        public string Architecture { get; set; }
        public string Reboot { get; set; }
    }

    /// <summary>
    /// Changed attribute values of a package, by attribute name.
    /// </summary>
    public class PackageObject : ActionData
    {
        /// <summary>
        /// JSON properties with no declared member in this class or ActionData are gathered here by
        /// name. On serialization they are written back as top-level properties. It starts empty,
        /// so a payload with no extra properties gives an empty dictionary.
        /// </summary>
        [JsonExtensionData]
        public IDictionary<string, JToken> Values { get; set; } = new Dictionary<string, JToken>();
    }
}
