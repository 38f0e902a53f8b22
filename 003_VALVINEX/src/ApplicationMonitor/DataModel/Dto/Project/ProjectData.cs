namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Project
{
    public class ProjectData
    {
        public int Id { get; set; }
        public int? PackageTemplateId { get; set; }
    }
}
