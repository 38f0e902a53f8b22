using System;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Tordadex.VALVINEX.ApplicationMonitor.Services.Utils
{
    public static class JsonUtils
    {
        /// <summary>
        /// Reads the whole body as text. A seekable (buffered) body is rewound before and after, so it
        /// can be read again.
        /// </summary>
        public static string GetActions(Stream body)
        {
            if (body.CanSeek)
                body.Position = 0;
            using var reader = new StreamReader(body, Encoding.UTF8, true, 1024, leaveOpen: true);
            var json = reader.ReadToEndAsync().GetAwaiter().GetResult();
            if (body.CanSeek)
                body.Position = 0;
            return json;
        }

        /// <summary>
        /// Null for an empty text or one that is not a JSON object.
        /// </summary>
        public static JObject GetObject(string json)
        {
            return string.IsNullOrWhiteSpace(json) ? null : JToken.Parse(json) as JObject;
        }

        public static JObject GetObject(this Stream body)
        {
            return GetObject(GetActions(body));
        }

        /// <summary>
        /// A JSON object body carries tracked fields; anything else is bound as it is.
        /// </summary>
        public static bool IsActions(string json)
        {
            return GetObject(json) != null;
        }

        /// <summary>
        /// Drops JSON metadata properties ($id, $ref, $type, ...) so that only data fields bind and
        /// count as set.
        /// </summary>
        public static void TransformToDTO(JObject obj)
        {
            obj.Descendants().OfType<JProperty>().Where(p => p.Name.StartsWith("$")).ToList().ForEach(p => p.Remove());
        }

        public static T GetDto<T>(this Stream body, string name = null, string excludeProperty = null, bool excludePassword = false)
        {
            var json = body.GetObject();
            return json == null ? default : json.GetDto<T>(name, excludeProperty, excludePassword);
        }

        /// <summary>
        /// Takes the token at name, or else unwraps a single wrapper object ({"user": {...}}).
        /// excludeProperty is a path from the root or from the unwrapped object; excludePassword
        /// drops every "password" property.
        /// </summary>
        public static T GetDto<T>(this JToken json, string name = null, string excludeProperty = null, bool excludePassword = false)
        {
            var root = json.DeepClone();
            var dto = name != null ? root.SelectToken(name) : Unwrap(root);
            if (dto == null)
                return default;

            if (excludeProperty != null)
            {
                var excluded = root.SelectToken(excludeProperty) ?? dto.SelectToken(excludeProperty);
                (excluded?.Parent as JProperty ?? excluded)?.Remove();
            }

            if (excludePassword)
                (dto as JContainer)?.Descendants().OfType<JProperty>()
                    .Where(p => p.Name.Equals("password", StringComparison.OrdinalIgnoreCase)).ToList().ForEach(p => p.Remove());

            return dto.ToObject<T>();
        }

        private static JToken Unwrap(JToken json)
        {
            return json is JObject obj && obj.Count == 1 && obj.First is JProperty property && property.Value is JObject inner ? inner : json;
        }
    }
}
