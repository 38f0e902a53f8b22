/*
 * A file as name, content type and open stream, with optional JSON content beside it. The type is
 * not IDisposable, so disposing the stream is left to its user.
 */
using System.IO;
using Newtonsoft.Json.Linq;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Common
{
    public class FileStreamData
    {
        public string FileName { get; set; }
        public string ContentType { get; set; }
        public Stream FileContent { get; set; }
        public JToken JsonContent { get; set; }
    }
}
