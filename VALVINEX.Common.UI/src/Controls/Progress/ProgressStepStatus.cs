/*
 * States a progress step can show, from pending to results and messages.
 */
namespace VALVINEX.Common.UI.Controls.Progress
{
    public enum ProgressStepStatus
    {
        NotStarted,
        InProgress,
        Completed,
        Failed,
        Info,
        Warning,
        Error,
        Tip
    }
}
