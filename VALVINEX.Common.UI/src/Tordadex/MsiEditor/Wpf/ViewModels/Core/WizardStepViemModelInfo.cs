/*
 * Holds one wizard step's display name and its current, done, failed, first and last flags.
 */
namespace Tordadex.MsiEditor.Wpf.ViewModels.Core
{
    public class WizardStepViemModelInfo
    {
        public bool Current { get; set; }
        public string DisplayName { get; set; }
        public bool Done { get; set; }
        public bool Failed { get; set; }
        public bool IsFirst { get; set; }
        public bool IsLast { get; set; }
    }
}
