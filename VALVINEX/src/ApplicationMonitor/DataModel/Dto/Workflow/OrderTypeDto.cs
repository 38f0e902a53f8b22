/*
 * An order type with its color and an optional object template id. A new instance starts with
 * IsEnabled true and IsRemoved false.
 */
namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Workflow
{
    public class OrderTypeDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Color { get; set; }
        public bool IsEnabled { get; set; } = true;
        public bool IsRemoved { get; set; }
        public int? ObjTemplateId { get; set; }
    }
}
