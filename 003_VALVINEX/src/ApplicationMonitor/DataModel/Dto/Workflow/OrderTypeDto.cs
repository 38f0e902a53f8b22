namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Workflow
{
    public class OrderTypeDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int? ObjTemplateId { get; set; }
    }
}
