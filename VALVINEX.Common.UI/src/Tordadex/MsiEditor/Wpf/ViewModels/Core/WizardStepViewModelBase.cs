using System;
using VALVINEX.Common.UI.Core;

namespace Tordadex.MsiEditor.Wpf.ViewModels.Core
{
    public abstract class WizardStepViewModelBase : ViewModelBase, IWizardStepViewModel
    {
        private bool canCancel = true;
        private bool canGoBack = true;
        private string businessStepCaption;
        private string message;
        /// <summary>
        /// Defaults to an empty delegate so DoSafe can invoke it without a null check; the setter
        /// keeps this by swapping null for an empty delegate.
        /// </summary>
        private Action<IWizardStepViewModel, Exception> onUnhandledException = delegate { };
        /// <summary>
        /// Both skip predicates default to false, so a step is shown in either direction unless a
        /// derived class sets a rule.
        /// </summary>
        private Func<bool> skipOnBack = () => false;
        private Func<bool> skipOnForward = () => false;
        private string stepHeader;
        private Action wantsNextStep;
        private Action wantsPrevStep;

        public abstract string CancelBtnContent { get; }

        public abstract string BackBtnContent { get; }

        public abstract string NextBtnContent { get; }

        public abstract string FinishBtnContent { get; }

        /// <summary>
        /// Предоставляет имя шага, указанного бизнес-аналитиком.
        /// </summary>
        public string BusinessStepCaption
        {
            // Falls back to DisplayName when the caption is null or empty, so setting an empty
            // string restores the default rather than showing a blank caption.
            get { return String.IsNullOrEmpty(this.businessStepCaption) ? this.DisplayName : this.businessStepCaption; }
            set
            {
                if (value != this.businessStepCaption)
                {
                    this.businessStepCaption = value;
                    this.OnPropertyChanged(() => this.BusinessStepCaption);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether user can cancel this step or not.
        /// </summary>
        /// <example>
        /// Class should set property to <value>true</value> for abandoning
        /// step, use <see cref="OnUnhandledException"/>,
        /// <see cref="DoUndoable"/> or <see cref="DoSafe"/> as appropriate to your case.
        /// </example>
        public virtual bool CanCancel
        {
            get { return this.canCancel; }
            protected set { this.canCancel = value; }
        }

        /// <summary>
        /// Gets a value indicating whether user can get back to this step
        /// after leaving it.
        /// </summary>
        /// <remarks>
        /// It is responsibility of Framework to use this property
        /// and prevent user to get back to this step. In order to have
        /// this property taken into account data must be saved after
        /// leaving this step.
        /// </remarks>
        public virtual bool CanGoBack
        {
            get { return this.canGoBack; }
            protected set { this.canGoBack = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this step's data is valid or not.
        /// </summary>
        public virtual bool IsValid
        {
            get { return true; }
        }

        public override string ToString()
        {
            // Text shown when no data template matches this type, since WPF then renders the
            // object through ToString.
            return "Can't find data template for type " + this.GetType().FullName;
        }

        /// <summary>
        /// Gets the user message that is generated when this step do something.
        /// </summary>
        public virtual string Message
        {
            get { return this.message; }
            set
            {
                if (value != this.message)
                {
                    this.message = value;
                    this.OnPropertyChanged(() => this.Message);
                }
            }
        }

        /// <summary>
        /// Gets or sets the action that should be executed
        /// when something wrong happens.
        /// </summary>
        public Action<IWizardStepViewModel, Exception> OnUnhandledException
        {
            get { return this.onUnhandledException; }
            set { this.onUnhandledException = value ?? delegate { }; }
        }

        /// <summary>
        /// Gets or sets the function that determines if this step should
        /// be skipped when going back.
        /// </summary>
        public virtual Func<bool> SkipOnBack
        {
            get { return this.skipOnBack; }
            protected set { this.skipOnBack = value; }
        }

        /// <summary>
        /// Gets or sets the function that determines if this step should be
        /// skipped when going forward.
        /// </summary>
        public virtual Func<bool> SkipOnForward
        {
            get { return this.skipOnForward; }
            protected set { this.skipOnForward = value; }
        }

        /// <summary>
        /// Gets the step's header that will be displayed on the wizard
        /// page next to image.
        /// </summary>
        /// <remarks>
        /// Should be empty for welcome/ending pages.
        /// Defaults to step's <see cref="DisplayName"/>.
        /// </remarks>
        public virtual String StepHeader
        {
            // Same fallback as BusinessStepCaption: an empty header shows DisplayName, so a
            // welcome or ending page cannot blank its header by assigning an empty string.
            get { return String.IsNullOrEmpty(this.stepHeader) ? this.DisplayName : this.stepHeader; }
            set
            {
                if (value != this.stepHeader)
                {
                    this.stepHeader = value;
                    this.OnPropertyChanged(() => this.StepHeader);
                }
            }
        }

        /// <summary>
        /// Gets or sets specific info about step.
        /// </summary>
        public String Tag { get; set; }

        /// <summary>
        /// Gets or sets the action that is supposed to be invoked when step
        /// has done its job and user can move on.
        /// </summary>
        /// <example>
        /// In derived class call <code>WantsNextStep();</code>
        /// when you need to step forward.
        /// </example>
        /// <remarks>
        /// If this property is null, default empty action will be returned.
        /// </remarks>
        public virtual Action WantsNextStep
        {
            // Null is stored as given but never returned; callers always get a callable action.
            get { return this.wantsNextStep ?? delegate { }; }
            set { this.wantsNextStep = value; }
        }

        /// <summary>
        /// Gets or sets the action that is supposed to be invoked when step
        /// wants to move back.
        /// </summary>
        /// <example>
        /// In derived class call <code>WantsPrevStep();</code>
        /// when you need to step backward.
        /// </example>
        /// <remarks>
        /// If this property is null, default empty action will be returned.
        /// </remarks>
        public Action WantsPrevStep
        {
            // As with WantsNextStep, a null setting yields an empty action on read.
            get { return this.wantsPrevStep ?? delegate { }; }
            set { this.wantsPrevStep = value; }
        }

        public void ApplyOnFinalize()
        {
            this.DoApplyOnFinalize();
        }

        public void Reset()
        {
            this.DoReset();
        }

        public void StopWorking()
        {
            this.DoStopWorking();
        }

        /// <summary>
        /// Any derived wizard step can perform its task in the context
        /// of <see cref="DoSafe"/> and <see cref="DoUndoable"/> method calls.
        /// </summary>
        /// <param name="action">Action to execute.</param>
        protected void DoSafe(Action action)
        {
            try
            {
                (action ?? delegate { })();
            }
            catch (Exception exception)
            {
                // The error text is set before the handler runs, so the handler can see or
                // override it.
                this.ErrorMessage = exception.Message;
                this.OnUnhandledException(this, exception);
            }
        }

        protected void DoUndoable(Action action)
        {
            // The inner DoSafe catches the action's own exception, so CanGoBack becomes false even
            // when the action fails; the outer DoSafe covers a failure while setting CanGoBack.
            this.DoSafe(() =>
            {
                this.DoSafe(action);
                this.CanGoBack = false;
            });
        }

        protected virtual void DoApplyOnFinalize()
        {
        }

        protected virtual void DoReset()
        {
            // Reset makes the step revisitable again and clears both texts; overrides should call
            // base to keep this.
            this.CanGoBack = true;
            this.ErrorMessage = string.Empty;
            this.Message = string.Empty;
        }

        protected virtual void DoStopWorking()
        {
        }

        public event EventHandler updateWizardParams;

        public void OnUpdateWizardParams()
        {
            // Reads the field once per check; a handler removed on another thread between the
            // check and the call could still leave it null.
            if (this.updateWizardParams != null)
            {
                this.updateWizardParams(this, EventArgs.Empty);
            }
        }

        public virtual void OnEnterStep()
        {

        }
    }
}
