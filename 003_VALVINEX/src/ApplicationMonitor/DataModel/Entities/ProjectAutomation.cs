namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities
{
    public class ProjectAutomation
    {
        public int Id { get; set; }
        public AutomationType Type { get; set; }
    }

    public class ProjectScriptAutomation : ProjectAutomation
    {
    }

    public class ProjectCommandLineAutomation : ProjectAutomation
    {
    }

    public enum AutomationType
    {
        PsScript,
        CommandLineExecutable
    }
}
