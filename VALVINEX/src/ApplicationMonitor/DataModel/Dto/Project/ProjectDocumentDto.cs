/*
 * Project documents as a record, a list row and an uploaded file.
 */
using System;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Project
{
    public class ProjectDocumentDto
    {
        public int Id { get; set; }
        public int ProjectId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// A document is either a Link or a file described by FileName and ContentType.
        /// </summary>
        public string Link { get; set; }
        public bool IsInternal { get; set; }
        public string FileName { get; set; }
        public string ContentType { get; set; }
        public DateTime CreateDate { get; set; }
    }

    /// <summary>
    /// The list row inherits every record field and adds the project and creator names.
    /// </summary>
    public class ProjectDocumentListItem : ProjectDocumentDto
    {
        public string ProjectName { get; set; }
        public string CreatorName { get; set; }
    }

    /// <summary>
    /// Raw uploaded bytes with their content type and file name.
    /// </summary>
    public class ProjectDocumentFileDto
    {
        public byte[] UploadedContent { get; set; }
        public string ContentType { get; set; }
        public string FileName { get; set; }
    }
}
