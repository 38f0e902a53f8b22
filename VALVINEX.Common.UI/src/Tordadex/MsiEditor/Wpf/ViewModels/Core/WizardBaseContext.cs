using System;

namespace Tordadex.MsiEditor.Wpf.ViewModels.Core
{
    /// <summary>
    /// Use for declare action on some circumstances
    /// </summary>
    public abstract class WizardBaseContext
    {
        /// <summary>
        /// Action for setting progress bar while loading MSI
        /// </summary>
        public Action<bool> SetIsBusyAction { set; get; }

        /// <summary>
        /// Action for showing information messages while loading MSI
        /// </summary>
        public Action<string> SetProgressMessageAction { set; get; }

        /// <summary>
        /// Action for cancel loading MSI
        /// </summary>
        public Action<bool> SetIsVisibleCancelAtProgressAction { set; get; }

        /// <summary>
        /// Action for grabbing hance for cancel action
        /// </summary>
        public Action<Action> SetCancelProgressAction { set; get; }
    }
}
