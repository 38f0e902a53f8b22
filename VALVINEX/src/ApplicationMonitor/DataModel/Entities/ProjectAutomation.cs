/*
 * An abstract project automation step with two concrete forms: a script with a file name and text,
 * and a command line. IsEnabled starts true. AutomationType lists one value per form, but nothing
 * here ties Type to the subclass.
 */
namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities
{
    public abstract class ProjectAutomation
    {
        public int Id { get; set; }
        public int ProjectId { get; set; }
        public string Name { get; set; }
        public AutomationType Type { get; set; }
        public bool IsEnabled { get; set; } = true;
    }

    public class ProjectScriptAutomation : ProjectAutomation
    {
        public string FileName { get; set; }
        public string Script { get; set; }
    }

    public class ProjectCommandLineAutomation : ProjectAutomation
    {
        public string CommandLine { get; set; }
    }

    public enum AutomationType
    {
        PsScript,
        CommandLineExecutable
    }
}
