/*
 * Two in-memory file shapes, each with bytes, content type and name. They differ only in their
 * property names.
 */
namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto
{
    public class FileDataDto
    {
        public byte[] Data { get; set; }
        public string ContentType { get; set; }
        public string FileName { get; set; }
    }

    public class FileResourceDto
    {
        public byte[] File { get; set; }
        public string ContentType { get; set; }
        public string Name { get; set; }
    }
}
