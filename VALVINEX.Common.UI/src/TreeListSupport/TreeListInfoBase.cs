/*
 * A change-notifying base for tree list info objects that holds an error entry count and a
 * calculation-in-progress flag. Setting the count raises notifications for itself and for every
 * property derived from it, so bound views refresh their error indicators and text together.
 */
using System.ComponentModel;

namespace VALVINEX.Common.UI.TreeListSupport
{
    public class TreeListInfoBase: INotifyPropertyChanged
    {
        private int errorEntriesCount;
        private bool isCalculationInProgress;

        protected TreeListInfoBase()
        {}

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        public int ErrorEntriesCount
        {
            get{return errorEntriesCount;}
            // Notifications are raised even when the value does not change. Each derived read-only
            // property is named here because none of them stores its own state.
            set 
            {
                errorEntriesCount = value;
                OnPropertyChanged("ErrorEntriesCount");
                OnPropertyChanged("AnyErrors");
                OnPropertyChanged("IsOneError");
                OnPropertyChanged("IsMoreThanOneError");
                OnPropertyChanged("ErrorEntriesCountMessage");
            }
        }

        public bool AnyErrors
        {
            get {return ErrorEntriesCount > 0;}
        }

        public bool IsOneError
        {
            get { return ErrorEntriesCount == 1; }
        }

        public bool IsMoreThanOneError
        {
            get { return ErrorEntriesCount > 1; }
        }

        public bool IsCalculationInProgress
        {
            get { return isCalculationInProgress; }
            set
            {
                isCalculationInProgress = value;
                OnPropertyChanged("IsCalculationInProgress");
            }
        }

        public string ErrorEntriesCountMessage
        {
            // The singular form is used only for exactly one: 1 gives "1 entry", while 0 gives "0
            // entries" and 3 gives "3 entries".
            get { return ErrorEntriesCount == 1 ? string.Format("{0} entry", ErrorEntriesCount) : string.Format("{0} entries", ErrorEntriesCount); }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
