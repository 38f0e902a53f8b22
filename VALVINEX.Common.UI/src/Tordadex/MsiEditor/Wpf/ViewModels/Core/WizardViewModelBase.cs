/*
 * Drives a multi-page wizard over step view models that a subclass supplies through CreateSteps,
 * which the Steps getter calls lazily. The Start command makes the first step current and runs
 * OnStart. The next and previous commands then walk the list, passing over steps that ask to be
 * skipped. Finalizing, cancelling or moving past the last step raises the close request, runs
 * OnFinish or OnCancel, and clears CurrentStep. Only the current step is ever wired to the wizard:
 * assigning CurrentStep moves the navigation callbacks and event subscriptions from the old step
 * to the new one. A non-empty error message on the current step overrides the wizard's own error
 * message.
 */
using VALVINEX.Common.MessageBox;
using VALVINEX.Common.UI.Core;
using VALVINEX.Common.UI.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;
using VALVINEX.Common.Logging;

namespace Tordadex.MsiEditor.Wpf.ViewModels.Core
{
    public abstract class WizardViewModelBase : ViewModelBase, IRequestCloseViewModel
    {
        /// <summary>
        /// Kept as one delegate instance so the -= in ActivatingNewCurrentStep can remove exactly
        /// what += added. It re-raises a step's ErrorMessage change as the wizard's own
        /// ErrorMessage change.
        /// </summary>
        private readonly PropertyChangedEventHandler handler;

        private RelayCommand cancelCommand;

        private string currentScenarioHeader;
        private string wizardWindowTitle;
        private string wizardCompleteNowCaption;

        private IWizardStepViewModel currentStep;

        private string errorMessage;


        private RelayCommand finalizeCommand;


        private RelayCommand moveNextCommand;

        private RelayCommand movePrevCommand;


        private ICommand cancelProgressCommand;

        private Action<WizardViewModelBase> onCancel;


        private Action<WizardViewModelBase> onFinish;


        private Action<WizardViewModelBase> onStart;


        private RelayCommand start;


        private ViewModelBase status;

        private ObservableCollection<IWizardStepViewModel> steps;


        private bool canBeAutofinish;
        /// <summary>
        /// Written as a side effect whenever CanFinalizeWizard is read, so it mirrors the last
        /// CanExecute check of FinalizeCommand.
        /// </summary>
        private bool canFinishCommandBeExecuted = false;

        private bool needToFinishFlag = false;

        protected WizardViewModelBase(bool canBeAutofinish)
        {
            DisableMinimizeButton = true;

            CanBeAutofinish = canBeAutofinish;

            handler = (sender, args) =>
            {
                // Compares the changed property's name with the member name taken from the
                // expression; any other property change of the step is ignored.
                if (GetMemberName(() => CurrentStep.ErrorMessage).Equals(args.PropertyName))
                {
                    OnPropertyChanged(() => ErrorMessage);
                }
            };

            // When true, ExecuteCancelAfterQuestion does not raise the close request; DoCancel
            // sets it back to false if the user does not confirm.
            WizardBtnClosing = false;
        }

        public bool WizardBtnClosing { get; set; }

        public ICommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = new RelayCommand(DoCancel, () => CanCancel));
            }
        }

        public bool CanBeAutofinish
        {
            get
            {
                return canBeAutofinish;
            }

            protected set
            {
                canBeAutofinish = value;
                OnPropertyChanged(() => CanBeAutofinish);
            }
        }

        public bool CanFinishCommandBeExecuted
        {
            get
            {
                return canFinishCommandBeExecuted;
            }

            set
            {
                canFinishCommandBeExecuted = value;
                OnPropertyChanged(() => CanFinishCommandBeExecuted);
            }
        }

        public bool NeedToFinishFlag
        {
            get
            {
                return needToFinishFlag;
            }

            set
            {
                needToFinishFlag = value;
                OnPropertyChanged(() => NeedToFinishFlag);
            }
        }

        public virtual string CurrentScenarioHeader
        {
            get
            {
                return currentScenarioHeader;
            }

            protected set
            {
                currentScenarioHeader = value;
                OnPropertyChanged(() => CurrentScenarioHeader);
            }
        }

        public string WizardWindowTitle
        {
            get
            {
                return wizardWindowTitle;
            }

            set
            {
                wizardWindowTitle = value;
                OnPropertyChanged(() => WizardWindowTitle);
            }
        }

        public virtual string WizardCompleteNowCaption
        {
            get
            {
                return wizardCompleteNowCaption;
            }

            set
            {
                wizardCompleteNowCaption = value;
                OnPropertyChanged(() => WizardCompleteNowCaption);
            }
        }

        public IWizardStepViewModel CurrentStep
        {
            get
            {
                return this.currentStep;
            }

            set
            {
                var oldStep = this.currentStep;
                // Reassigning the same step does nothing, so handlers are not attached twice and
                // no notifications fire.
                if (value == oldStep)
                {
                    return;
                }

                // The step is rewired before the notifications below, so bindings reading them
                // already see the new step.
                ActivatingNewCurrentStep(value);

                OnPropertyChanged(() => CurrentStep);
                OnPropertyChanged(() => IsOnLastPage);
                OnPropertyChanged(() => StepsStatus);
                OnPropertyChanged(() => ErrorMessage);
                OnPropertyChanged(nameof(CanGoToNextPage));
            }
        }

        public virtual Action DoOnFinalize { get; set; }
        public virtual Func<bool> DoBeforeFinalize { get; set; }

        public bool IsBusy { get; private set; }
        public string ProgressMessage { get; private set; }
        public bool IsVisibleCancelAtProgress { get; private set; }
        public Action CancelProgressAction { get; private set; }

        public void SetIsBusyValue(bool value)
        {
            IsBusy = value;
            OnPropertyChanged(nameof(IsBusy));
        }

        public void SetProgressMessage(string value)
        {
            ProgressMessage = value;
            OnPropertyChanged(nameof(ProgressMessage));
        }

        public void SetIsVisibleCancelAtProgress(bool value)
        {
            IsVisibleCancelAtProgress = value;
            OnPropertyChanged(nameof(IsVisibleCancelAtProgress));
        }

        public void SetCancelProgressAction(Action value)
        {
            CancelProgressAction = value;

            OnPropertyChanged(nameof(CancelProgressAction));
            OnPropertyChanged(nameof(CancelProgressCommand));
        }

        public override string ErrorMessage
        {
            get
            {
                // Example: the step reports "Invalid path" and the wizard field holds "Load
                // failed", so "Invalid path" is shown. Once the step's message is null or empty,
                // "Load failed" shows again.
                return CurrentStep != null && !string.IsNullOrEmpty(CurrentStep.ErrorMessage)
                           ? CurrentStep.ErrorMessage
                           : this.errorMessage;
            }

            protected set
            {
                // Only the wizard's own field is compared, so a change is still raised while a
                // step message is hiding it.
                if (value == this.errorMessage)
                {
                    return;
                }

                this.errorMessage = value;
                OnPropertyChanged(() => ErrorMessage);
            }
        }

        public ICommand CancelProgressCommand
        {
            // A new command is built on every read, and a null action becomes a no-op. This is why
            // SetCancelProgressAction also raises a change for this property, so bindings fetch a
            // command holding the new action.
            get { return new RelayCommand(CancelProgressAction ?? (() => { })); }
        }


        public virtual RelayCommand FinalizeCommand
        {
            get
            {
                // Created once and cached. Its CanExecute reads CanFinalizeWizard, which also
                // updates CanFinishCommandBeExecuted.
                return this.finalizeCommand ?? (this.finalizeCommand = new RelayCommand(FinalizeWizard, () => CanFinalizeWizard));
            }
        }


        public bool IsOnFirstPage
        {
            get
            {
                return CurrentPageIndex == 0 && CurrentStep != null;
            }
        }

        public bool IsOnLastPage
        {
            get
            {
                // With no current step the index is -1. An empty Steps list gives Count - 1 = -1
                // too, so this is then true.
                return DoIsOnLastPage();
            }
        }

        public bool CanGoToNextPage
        {
            get
            {
                return !IsOnLastPage;
            }
        }

        public RelayCommand MoveNextCommand
        {
            get
            {
                return moveNextCommand ?? (moveNextCommand = new RelayCommand(MoveToNextPage, () => CanMoveToNextPage));
            }
        }

        public RelayCommand MovePrevCommand
        {
            get
            {
                return this.movePrevCommand ?? (this.movePrevCommand = new RelayCommand(MoveToPrevPage, () => CanMoveToPreviousPage));
            }
        }


        public Action<WizardViewModelBase> OnCancel
        {
            get
            {
                // The getter never returns null; an unset callback becomes a no-op, so callers
                // invoke it without checking.
                return onCancel ?? (obj => {});
            }
            set
            {
                onCancel = value;
            }
        }

        public Action<WizardViewModelBase> OnFinish
        {
            get
            {
                return onFinish ?? (obj => { });
            }

            set
            {
                onFinish = value;
            }
        }

        public Action<WizardViewModelBase> OnStart
        {
            get
            {
                return this.onStart ?? (obj => { });
            }

            set
            {
                this.onStart = value;
            }
        }


        public RelayCommand Start
        {
            get
            {
                // Has no CanExecute predicate, so it is always enabled.
                return this.start ?? (this.start = new RelayCommand(DoStartExecute));
            }
        }


        public ViewModelBase StatusViewModel
        {
            get
            {
                return this.status;
            }

            protected set
            {
                if (value == this.status)
                {
                    return;
                }

                this.status = value;
                OnPropertyChanged(() => StatusViewModel);
            }
        }

        public virtual ObservableCollection<IWizardStepViewModel> Steps
        {
            get
            {
                // Built once on first read. If CreateSteps throws, the exception is discarded,
                // steps stays null, this getter returns null, and the next read calls CreateSteps
                // again.
                if (steps == null)
                {
                    try
                    {
                        Steps = new ObservableCollection<IWizardStepViewModel>(CreateSteps());
                    }
                    catch (Exception)
                    {
                    }
                }

                return steps;
            }

            protected set
            {
                if (value == steps)
                {
                    return;
                }

                steps = value;
                OnPropertyChanged(() => Steps);
            }
        }

        /// <summary>
        /// Empty virtual hook; it does nothing unless overridden.
        /// </summary>
        public virtual void SetOnAfterFinishAction(Action action)
        {
        }

        public virtual ReadOnlyObservableCollection<WizardStepViemModelInfo> StepsStatus
        {
            get
            {
                // Steps are grouped by BusinessStepCaption, or by type name when the caption is
                // null, giving one entry per caption in order of first appearance. A group is Done
                // when its last step comes before the current step. Example: A and B captioned X,
                // C captioned Y. With current B, X is Current but not Done (1 < 1 is false). With
                // current C, X is Done (1 < 2). With no current step IndexOf gives -1, so nothing
                // is Done.
                return new ReadOnlyObservableCollection<WizardStepViemModelInfo>(new ObservableCollection<WizardStepViemModelInfo>(
                    Steps.Select(step => new
                                             {
                                                 step,
                                                 caption = step.BusinessStepCaption ?? step.GetType().Name
                                             }).GroupBy(c => c.caption, t => t.step)
                            .Select(g => new WizardStepViemModelInfo()
                            {
                                DisplayName = g.Key,
                                Current = g.Contains(CurrentStep),
                                Done = ((Steps.IndexOf(g.Last()) < Steps.IndexOf(CurrentStep))),
                                IsFirst = ((Steps.IndexOf(g.Last()) == 0)),
                                IsLast = ((Steps.IndexOf(g.Last()) == (Steps.Count - 1)))
                            })));
            }
        }

        public bool DisableMinimizeButton { get; set; }

        protected virtual bool CanCancel
        {
            get
            {
                return CurrentStep != null && CurrentStep.CanCancel;
            }
        }

        protected virtual bool CanFinalizeWizard
        {
            get
            {
                // The assignment both stores and returns the result, so CanFinishCommandBeExecuted
                // follows each evaluation.
                return CanFinishCommandBeExecuted = (CurrentStep != null && CurrentStep.IsValid);
            }
        }

        protected virtual bool CanMoveToNextPage
        {
            get
            {
                // Every CanExecute check of MoveNextCommand also raises a CurrentScenarioHeader
                // change.
                OnPropertyChanged(() => CurrentScenarioHeader);
                return CurrentStep != null && CurrentStep.IsValid && !IsOnLastPage;
            }
        }

        protected virtual bool CanMoveToPreviousPage
        {
            get
            {
                // Going back needs a step before the current one, and the current step must allow
                // it.
                return CurrentStep != null && CurrentPageIndex > 0 && CurrentStep.CanGoBack;
            }
        }

        private int CurrentPageIndex
        {
            get
            {
                // Gives -1 when there is no current step, or when the current step is not in
                // Steps.
                return CurrentStep != null ? Steps.IndexOf(CurrentStep) : -1;
            }
        }

        public virtual bool CanWizardBeClosed() => true;

        protected virtual void OnDoCancel()
        {
        }

        protected virtual void DoCancel()
        {
            if (CurrentStep != null)
            {
                // The dialog caption is the entry assembly's title attribute, falling back to
                // "Confirm" when the attribute is absent.
                var titleAttributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                var assemblyTitle = titleAttributes.Length != 0 ? ((AssemblyTitleAttribute)titleAttributes[0]).Title : "Confirm";
                var message = ResxTranslationProvider.TranslateFromResource("WizardCloseConfirmationMessageValvinexCommon");

                // Only Yes cancels. No and Cancel both leave the wizard where it is and clear
                // WizardBtnClosing. With no current step no dialog is shown at all.
                var operationResult = ValvinexMessageBox.Show(assemblyTitle, message,
                    ValvinexMessageBoxButtons.YesNoCancel, ValvinexMessageBoxImage.Question);

                if (operationResult == ValvinexMessageBoxResult.Yes)
                {
                    ExecuteCancelAfterQuestion();
                    return;
                }

                WizardBtnClosing = false;
            }
        }

        protected virtual void ExecuteCancelAfterQuestion()
        {
            // Order: stop the step's work, cancel any running progress, request close unless the
            // window itself is closing, run the hooks, then clear CurrentStep, which unwires the
            // step.
            CurrentStep.StopWorking();
            CancelProgressAction?.Invoke();

            if(WizardBtnClosing == false)
                RaiseRequestClose(this, EventArgs.Empty);

            OnDoCancel();
            OnCancel(this);
            CurrentStep = null;
        }

        protected virtual void DoHandleUnhandledException(IWizardStepViewModel step, Exception exception)
        {
        }

        protected virtual bool DoIsOnLastPage()
        {
            // Subclasses may override this to end the wizard early. CanMoveToNextPage and
            // CanGoToNextPage both depend on it.
            return CurrentPageIndex == (Steps.Count - 1);
        }

        /// <summary>
        /// A null action is a no-op. An exception becomes ErrorMessage and is passed on with a null
        /// step instead of propagating.
        /// </summary>
        protected void DoSafe(Action action)
        {
            try
            {
                (action ?? (() => { }))();
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
                DoHandleUnhandledException(null, ex);
            }
        }

        protected virtual void DoStartExecute()
        {
            // First throws if Steps is empty. Setting CurrentStep wires the step before OnStart
            // runs.
            CurrentStep = Steps.First();
            OnStart(this);
        }

        protected virtual void MoveToNextPage()
        {
            // Checked again here because a step can call this directly through WantsNextStep,
            // bypassing the command's CanExecute.
            if (CanMoveToNextPage)
            {
                // The step being left applies its changes before the next step is chosen.
                CurrentStep.ApplyOnFinalize();

                // Example: steps 0 to 3, current 1, step 2 skips on forward, step 3 does not, so
                // the next step is 3. If 2 and 3 both skip, the result is null and the else branch
                // finishes the wizard.
                var firstNotSkippedOnContinueStep = GetFirstNotSkippedOnContinueStep(CurrentPageIndex);

                if (CurrentPageIndex < Steps.Count - 1 && firstNotSkippedOnContinueStep != null)
                {
                    CurrentStep = firstNotSkippedOnContinueStep;
                }
                else
                {
                    // Leaving the last reachable step finishes the wizard just as FinalizeWizard
                    // does, but without DoBeforeFinalize or DoOnFinalize.
                    RaiseRequestClose(this, EventArgs.Empty);
                    OnFinish(this);
                    CurrentStep = null;
                }

                OnPropertyChanged(() => CurrentScenarioHeader);
                UpdateButtonsStatus();

                // After finishing CurrentStep is null, so no step is entered.
                CurrentStep?.OnEnterStep();
            }
        }

        protected virtual void MoveToPrevPage()
        {
            if (CanMoveToPreviousPage)
            {
                // The step being left is stopped and reset before going back.
                CurrentStep.StopWorking();
                CurrentStep.Reset();

                // Example: current 3, step 2 skips on back, step 1 does not, so the target is 1.
                // ResetAllSkippedSteps then resets steps 2 and 3. With no target, the wizard goes
                // to the first step and resets everything after it, up to the current step.
                var lastNotSkippedOnBackStep = GetLastNotSkippedOnBackStep(CurrentPageIndex);
                ResetAllSkippedSteps(lastNotSkippedOnBackStep ?? Steps.First(), CurrentPageIndex);

                if (lastNotSkippedOnBackStep == null)
                {
                    CurrentStep = Steps.First();
                }
                else
                {
                    CurrentStep = lastNotSkippedOnBackStep;

                    OnPropertyChanged(() => CurrentScenarioHeader);
                }

                UpdateButtonsStatus();

                CurrentStep?.OnEnterStep();
            }
        }

        /// <summary>
        /// Formats a step for logging as its display name, or "NO NAME", followed by its type in
        /// angle brackets; a null step gives "NULL".
        /// </summary>
        private static readonly Func<IWizardStepViewModel, string> StepNameLogMessage = step =>
            step != null ? $"{(string.IsNullOrEmpty(step.DisplayName) ? "NO NAME" : step.DisplayName)} <{step.GetType()}>" : "NULL";

        private static string LogFormat(string message, params object[] args)
        {
            // The message is formatted with its arguments first and then given the "[wizard]"
            // prefix.
            return string.Format("[wizard] {0}", string.Format(message, args));
        }

        /// <summary>
        /// Called by the Steps getter; the order returned is the page order.
        /// </summary>
        protected abstract IEnumerable<IWizardStepViewModel> CreateSteps();

        private void ActivatingNewCurrentStep(IWizardStepViewModel value)
        {
            OnPropertyChanged(() => CurrentScenarioHeader);
            // Detaching the old step means it can no longer move the wizard or forward errors and
            // state updates once it stops being current.
            if (CurrentStep != null)
            {
                CurrentStep.WantsNextStep = null;
                CurrentStep.WantsPrevStep = null;
                CurrentStep.OnUnhandledException = null;
                CurrentStep.PropertyChanged -= handler;
                CurrentStep.updateWizardParams -= UpdateWizardState;
            }

            currentStep = value;

            if (CurrentStep != null)
            {
                CurrentStep.WantsNextStep = MoveToNextPage;
                CurrentStep.WantsPrevStep = MoveToPrevPage;
                CurrentStep.OnUnhandledException = DoHandleUnhandledException;
                CurrentStep.PropertyChanged += handler;
                CurrentStep.updateWizardParams += UpdateWizardState;
            }
        }

        /// <summary>
        /// A step raises updateWizardParams to make the wizard re-query all three navigation
        /// buttons.
        /// </summary>
        private void UpdateWizardState(object sender, EventArgs e)
        {
            UpdateButtonsStatus();
        }

        /// <summary>
        /// Makes bound buttons re-read their CanExecute after anything that changes the current
        /// step or its validity.
        /// </summary>
        public void UpdateButtonsStatus()
        {
            FinalizeCommand.RaiseCanExecuteChanged();
            MoveNextCommand.RaiseCanExecuteChanged();
            MovePrevCommand.RaiseCanExecuteChanged();
        }

        protected virtual void FinalizeWizard()
        {
            // A null DoBeforeFinalize lets finalizing go ahead; a false result stops it with
            // nothing changed.
            if(DoBeforeFinalize != null && DoBeforeFinalize() == false)
            {
                return;
            }

            DoOnFinalize?.Invoke();
            RaiseRequestClose(this, EventArgs.Empty);
            OnFinish(this);
            // Clearing the step last detaches it only after OnFinish has run.
            CurrentStep = null;
        }

        private IWizardStepViewModel GetFirstNotSkippedOnContinueStep(int currentPageIndex)
        {
            // A SkipOnForward that throws counts as a skip, so that step is passed over rather
            // than stopping navigation. With index -1 the search starts at step 0.
            return Steps.Skip(currentPageIndex + 1).FirstOrDefault(step =>
            {
                try
                {
                    return !step.SkipOnForward();
                }
                catch (Exception)
                {
                    return true;
                }
            });
        }

        private IWizardStepViewModel GetLastNotSkippedOnBackStep(int currentPageIndex)
        {
            // Searches only the steps before the current one, nearest first. A SkipOnBack that
            // throws counts as a skip.
            return Steps.Take(currentPageIndex).LastOrDefault(step =>
            {
                try
                {
                    return !step.SkipOnBack();
                }
                catch (Exception)
                {
                    return true;
                }
            });
        }

        private void ResetAllSkippedSteps(IWizardStepViewModel lastNotSkippedOnBackStep, int currentPageIndex)
        {
            // Takes the steps up to and including the current one, drops everything up to the
            // target, then drops the target itself. If the target is not in that range, nothing is
            // reset. An exception from one step's Reset is discarded, so the remaining steps are
            // still reset.
            Steps
                .Take(currentPageIndex + 1)
                .ToList()
                .SkipWhile(step => !step.Equals(lastNotSkippedOnBackStep))
                .Skip(1)
                .ToList()
                .ForEach(step =>
                {
                    try
                    {
                        step.Reset();
                    }
                    catch (Exception)
                    {
                    }
                });
        }
    }
}
