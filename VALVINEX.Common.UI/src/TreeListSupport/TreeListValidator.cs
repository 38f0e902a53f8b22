/*
 * Collects error and warning message strings from ValidationFieldModel instances and exposes them
 * as bindable summary properties. A null list means there are no messages. The protected accessors
 * create the lists on first write, while the public properties read the fields directly and never
 * allocate. Derived classes override ProceedValidation, which resets both lists, and gather
 * messages through ValidateField. No change notifications are raised automatically;
 * RaisePropertyChangedEvents or ClearErrors must be called for bindings to see the new state.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace VALVINEX.Common.UI.TreeListSupport
{
    public class TreeListValidator : INotifyPropertyChanged
    {
        #region Validation Structures

        private List<string> validationErrors;
        protected List<string> ValidationErrors
        {
            // Created lazily, so a validator that never records a message keeps a null list and
            // reports no errors.
            get { return validationErrors ?? (validationErrors = new List<string>()); }
        }
        private List<string> validationWarnings;
        protected List<string> ValidationWarnings
        {
            get { return validationWarnings ?? (validationWarnings = new List<string>()); }
        }

        #endregion

        #region Methods

        protected virtual void ProceedValidation()
        {
            // Resetting to null returns both lists to the "no messages" state without raising
            // notifications.
            validationErrors = null;
            validationWarnings = null;
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion


        #region Error Support

        public bool HasError
        {
            get
            {
                return validationErrors?.Any() == true;
            }
        }

        public int ErrorsCount
        {
            get
            {
                // Counts the raw entries, duplicates included, unlike ErrorMessage, which removes
                // duplicates.
                return validationErrors?.Count ?? 0;
            }
        }

        public bool HasWarning
        {
            get
            {
                return validationWarnings?.Any() == true;
            }
        }

        /// <summary>
        /// A line break goes only between messages, so there is never a leading or trailing
        /// newline.
        /// </summary>
        protected void AddMessage(StringBuilder builder, string message)
        {
            if (builder.Length > 0)
            {
                builder.AppendLine();
            }
            builder.Append(message);
        }

        public string ErrorMessage
        {
            get
            {
                var message = new StringBuilder();

                // Errors come first, then warnings, each deduplicated within its own list only.
                // Example: errors "A","A" and warnings "B","A" give A, B and A on three lines.
                foreach (string error in validationErrors?.Distinct() ?? Enumerable.Empty<string>())
                {
                    AddMessage(message, error);
                }

                foreach (string warning in validationWarnings?.Distinct() ?? Enumerable.Empty<string>())
                {
                    AddMessage(message, warning);
                }

                return message.ToString();
            }
        }

        #endregion

        #region Warning Support

        public bool HasOnlyWarning
        {
            // True only when at least one warning exists and no errors were recorded.
            get { return !HasError && validationWarnings?.Any() == true; }
        }

        public string WarningMessage
        {
            get
            {
                var message = new StringBuilder();
                foreach (string warning in validationWarnings?.Distinct() ?? Enumerable.Empty<string>())
                {
                    AddMessage(message, warning);
                }

                return message.ToString();
            }
        }
        #endregion

        protected void ValidateField(ValidationFieldModel validationModel)
        {
            if (validationModel.HasError)
            {
                // Messages are appended without deduplication; duplicates are removed only when
                // the message text is built.
                ValidationErrors.AddRange(validationModel.ValidationErrors);
            }
            if (validationModel.HasWarning)
            {
                ValidationWarnings.AddRange(validationModel.ValidationWarnings);
            }
        }

        public void ClearErrors()
        {
            validationErrors = null;
            validationWarnings = null;
            // Unlike ProceedValidation, this raises the summary notifications, so bound views
            // clear their error display.
            RaisePropertyChangedEvents();
        }

        public void RaisePropertyChangedEvents()
        {
            OnPropertyChanged("HasError");
            OnPropertyChanged("HasWarning");
            OnPropertyChanged("ErrorMessage");
            OnPropertyChanged("HasOnlyWarning");
            OnPropertyChanged("WarningMessage");
        }
    }
}
