using System.ComponentModel;

namespace VALVINEX.Common.UI.Controls
{
    /// <summary>
    /// One check-box row of MultiSelectComboBox: the shown title, the ValueMember value used for
    /// matching, and the host's own item.
    /// </summary>
    public class MultiSelectComboBoxItem : INotifyPropertyChanged
    {
        private bool _isSelected;

        public MultiSelectComboBoxItem(string title, object value, object item)
        {
            Title = title;
            Value = value;
            Item = item;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Title { get; }

        public object Value { get; }

        public object Item { get; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
            }
        }
    }
}
