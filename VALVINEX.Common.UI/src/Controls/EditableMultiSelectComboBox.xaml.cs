/*
 * A multi-select combo box whose options come from ItemsSource as strings. The selection is kept
 * in three synchronised forms: an IsSelected flag on each wrapper item, the SelectedItems list,
 * and a "; "-joined Text. Ticking a checkbox rebuilds SelectedItems from the flags and regenerates
 * Text. Setting SelectedItems re-ticks the items and regenerates Text. Setting Text or ItemsSource
 * ticks items whose titles appear in the text. Text entries that match no option are kept as
 * free-form values across Text regeneration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace VALVINEX.Common.UI.Controls
{
    /// <summary>
    /// Wraps one option as a title plus a checked flag. Both setters raise PropertyChanged on every
    /// assignment, even when the value is unchanged.
    /// </summary>
    public class EditableMultiSelectComboBoxItem : INotifyPropertyChanged
    {
        private string _title;

        public EditableMultiSelectComboBoxItem(string title)
        {
            this.Title = title;
        }

        public string Title
        {
            get { return this._title; }
            set
            {
                this._title = value;
                this.NotifyPropertyChanged("Title");
            }
        }

        private bool _isSelected;

        public bool IsSelected
        {
            get { return this._isSelected; }
            set
            {
                this._isSelected = value;
                this.NotifyPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Returns the title, which is null when the source item was null.
        /// </summary>
        public override string ToString()
        {
            return this.Title;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public partial class EditableMultiSelectComboBox : UserControl
    {
        /// <summary>
        /// Rebuilt from scratch on each ItemsSource change and handed to the inner MultiSelectCombo
        /// as its items.
        /// </summary>
        private readonly ObservableCollection<EditableMultiSelectComboBoxItem> _comboBoxItems;


        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(EditableMultiSelectComboBox),
                new FrameworkPropertyMetadata(null, OnItemsSourceChanged));

        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register("SelectedItems", typeof(IEnumerable), typeof(EditableMultiSelectComboBox),
                new FrameworkPropertyMetadata(null, OnSelectedItemsChanged));

        /// <summary>
        /// Semicolon-separated selection text. Entries are trimmed, and empty entries are ignored
        /// when it is read back.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(EditableMultiSelectComboBox),
                new UIPropertyMetadata(null, OnTextChanged));


        public EditableMultiSelectComboBox()
        {
            this.InitializeComponent();
            this._comboBoxItems = new ObservableCollection<EditableMultiSelectComboBoxItem>();
        }

        static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ParseText((EditableMultiSelectComboBox)d);
        }

        /// <summary>
        /// Only ticks items and never unticks them, so removing a name from Text leaves that item
        /// checked. Example: "A; ;B" becomes ["A","B"], and items titled A and B get IsSelected
        /// true.
        /// </summary>
        private static void ParseText(EditableMultiSelectComboBox control)
        {
            var value = control.Text;
            if (!String.IsNullOrEmpty(value))
            {
                var values = value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(i => i.Trim()).ToList();
                foreach (var item in control._comboBoxItems)
                {
                    if (values.Contains(item.Title))
                        item.IsSelected = true;
                }
            }
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)this.GetValue(ItemsSourceProperty); }
            set { this.SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// Each get builds a new list from the stored IEnumerable. Its elements must be strings, or
        /// the Cast throws while ToList enumerates them.
        /// </summary>
        public List<String> SelectedItems
        {
            get { return ((IEnumerable)this.GetValue(SelectedItemsProperty))?.Cast<string>().ToList(); }
            set { this.SetValue(SelectedItemsProperty, value); }
        }

        public string Text
        {
            get { return (string)this.GetValue(TextProperty); }
            set { this.SetValue(TextProperty, value); }
        }

        /// <summary>
        /// The text is re-parsed after the rebuild because the new wrapper items all start
        /// unticked.
        /// </summary>
        static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var combo = (EditableMultiSelectComboBox)d;
            combo.RefreshItemsSource();
            ParseText(combo);
        }

        static void OnSelectedItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var combo = (EditableMultiSelectComboBox)d;
            combo.SelectNodes(); combo.SetText();
        }

        /// <summary>
        /// Assigning a new list in SetSelectedItems already triggers OnSelectedItemsChanged, which
        /// re-ticks and sets Text. The SetText call here then produces the same text again.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            this.SetSelectedItems();
            this.SetText();
        }

        private void SelectNodes()
        {
            if (this.SelectedItems == null)
                return;

            // Every item is cleared first, so an item absent from the new set is unticked.
            foreach (var comboItem in this._comboBoxItems)
                comboItem.IsSelected = false;

            foreach (var item in this.SelectedItems)
            {
                // Matching is exact and case-sensitive. With duplicate titles, only the first one
                // is ticked.
                var comboItem = this._comboBoxItems.FirstOrDefault(i => i.Title == item);
                if (comboItem != null)
                    comboItem.IsSelected = true;
            }
        }

        private void SetSelectedItems()
        {
            var items = new List<string>();
            foreach (EditableMultiSelectComboBoxItem combItem in this._comboBoxItems)
            {
                if (combItem.IsSelected)
                    items.Add(combItem.Title);
            }

            this.SelectedItems = items;
        }

        /// <summary>
        /// A null ItemsSource yields an empty list. Null elements become items with a null title.
        /// </summary>
        private void RefreshItemsSource()
        {
            _comboBoxItems.Clear();
            foreach (var item in this.ItemsSource ?? new object[0])
            {
                var comboItem = new EditableMultiSelectComboBoxItem(item == null ? null : item.ToString());
                _comboBoxItems.Add(comboItem);
            }

            this.MultiSelectCombo.ItemsSource = _comboBoxItems;
        }

        /// <summary>
        /// Does nothing while SelectedItems is null. Example: options A, B and C with A ticked, and
        /// Text "B; Foo". B matches an option and is dropped, Foo does not, so the new Text is "A;
        /// Foo".
        /// </summary>
        private void SetText()
        {
            if (this.SelectedItems != null)
            {
                var items = this._comboBoxItems.Where(n => n.IsSelected).Select(n => n.Title).ToList();
                // AddRange enumerates the lazy iterator at once, so the free-form entries are
                // taken from the old Text before it is overwritten below.
                items.AddRange(this.GetNonstandardItems());
                var displayText = string.Join("; ", items);
                this.Text = displayText;
            }
        }

        /// <summary>
        /// Yields the trimmed Text entries that equal no option title, in their original order.
        /// </summary>
        private IEnumerable<string> GetNonstandardItems()
        {
            if (!string.IsNullOrEmpty(this.Text))
            {
                var values = this.Text.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(i => i.Trim()).ToList();
                var items = this._comboBoxItems.Select(c => c.Title).ToList();
                foreach (var value in values)
                {
                    if (!items.Contains(value))
                        yield return value;
                }
            }
        }
    }
}
