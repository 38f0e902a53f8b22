namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Project
{
    public class ProjectDocumentDto
    {
    }

    public class ProjectDocumentListItem
    {
    }

    public class ProjectDocumentFileDto
    {
        public byte[] UploadedContent { get; set; }
        public string ContentType { get; set; }
        public string FileName { get; set; }
    }
}
