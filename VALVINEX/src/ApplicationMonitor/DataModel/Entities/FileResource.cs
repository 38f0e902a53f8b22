/*
 * A stored file held whole as a byte array, with its name and content type.
 */
namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities
{
    public class FileResource
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string ContentType { get; set; }
        public byte[] Data { get; set; }
    }
}
