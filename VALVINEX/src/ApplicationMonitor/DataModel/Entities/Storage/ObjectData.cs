using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage
{
    /// <summary>
    /// Attribute values of a stored object (an order or a package), by attribute name.
    /// </summary>
    public class ObjectData
    {
        public Dictionary<string, JToken> Values { get; set; } = new Dictionary<string, JToken>();

        public static ObjectData FromJson(JObject json)
        {
            if (json == null)
                return null;

            return new ObjectData { Values = json.Properties().ToDictionary(p => p.Name, p => p.Value) };
        }
    }
}
