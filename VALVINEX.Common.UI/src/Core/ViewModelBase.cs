/*
 * Base view model that raises PropertyChanged by name or from a property lambda. It also holds an
 * error message for the view to show. Views subscribe to RequestClose, which RaiseRequestClose
 * fires, to close themselves.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace VALVINEX.Common.UI.Core
{
    public abstract class ViewModelBase : INotifyPropertyChanged, IRequestCloseViewModel
    {
        private string _errorMessage;

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler RequestClose;

        public virtual string DisplayName { get; protected set; }

        public virtual string ErrorMessage
        {
            get => _errorMessage;
            // The setter always raises the notification, even when the new value equals the old
            // one.
            protected set
            {
                _errorMessage = value;
                OnPropertyChanged(nameof(ErrorMessage));
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// For example OnPropertyChanged(() =&gt; LicenseKey) raises the event for "LicenseKey", so
        /// a renamed property is caught at compile time.
        /// </summary>
        protected void OnPropertyChanged<T>(Expression<Func<T>> property)
        {
            OnPropertyChanged(GetMemberName(property));
        }

        protected static string GetMemberName<T>(Expression<Func<T>> property)
        {
            // The lambda body must be a member access. Anything else, such as () => a + b, makes
            // the cast throw InvalidCastException.
            return ((MemberExpression)property.Body).Member.Name;
        }

        protected void RaiseRequestClose(object sender, EventArgs e)
        {
            RequestClose?.Invoke(sender, e);
        }
    }
}
