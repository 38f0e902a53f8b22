/*
 * Subject and body text of an email template.
 */
namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.BusinessRules
{
    public class EmailTemplateDto
    {
        public string Subject { get; set; }
        public string Body { get; set; }
    }
}
