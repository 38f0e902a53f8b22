/*
 * Lists the states an SLA can be in. Each member has the same readable label twice, once for
 * display metadata and once as a description, so either lookup gives the same text.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Tordadex.VALVINEX.ApplicationMonitor.Svc.Model
{
    public enum SlaState
    {
        [Display(Name = "Not started")]
        [Description("Not started")]
        NotStarted,
        [Display(Name = "In progress")]
        [Description("In progress")]
        InProgress,
        [Display(Name = "Paused")]
        [Description("Paused")]
        Paused,
        [Display(Name = "Met")]
        [Description("Met")]
        Met,
        [Display(Name = "Violated")]
        [Description("Violated")]
        Violated
    }
}
