/*
 * Contract for one wizard step. The host reads its caption, validity, back and cancel flags and
 * skip predicates. The step asks to move through WantsNextStep and WantsPrevStep, which the host
 * assigns. Failures go to OnUnhandledException, and the host is told about parameter changes by
 * updateWizardParams.
 */
using System;
using System.ComponentModel;

namespace Tordadex.MsiEditor.Wpf.ViewModels.Core
{
    public interface IWizardStepViewModel : INotifyPropertyChanged
    {
        string DisplayName { get; }

        string ErrorMessage { get; }

        string BusinessStepCaption { get; }

        bool CanCancel { get; }

        bool CanGoBack { get; }

        bool IsValid { get; }

        Func<bool> SkipOnBack { get; }

        Func<bool> SkipOnForward { get; }

        Action WantsNextStep { get; set; }

        Action WantsPrevStep { get; set; }

        Action<IWizardStepViewModel, Exception> OnUnhandledException { get; set; }

        event EventHandler updateWizardParams;

        void ApplyOnFinalize();

        void Reset();

        void StopWorking();

        void OnEnterStep();
    }
}
