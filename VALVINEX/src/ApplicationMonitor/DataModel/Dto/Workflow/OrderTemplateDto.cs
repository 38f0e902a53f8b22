/*
 * An order template as an id and name, and a transition between two statuses given by their ids,
 * which OrderStatusDto.Transitions lists.
 */
namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Workflow
{
    public class OrderTemplateDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class OrderTransitionDto
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int FromStatusId { get; set; }
        public int ToStatusId { get; set; }
    }
}
