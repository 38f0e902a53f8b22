/*
 * The two ways feedback can be handled: sent or saved.
 */
namespace VALVINEX.Common.UI.Feedback
{
    public enum FeedbackOptoions
    {
        Send,
        Save
    }
}
