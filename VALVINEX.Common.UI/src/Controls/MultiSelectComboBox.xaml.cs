using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VALVINEX.Common.UI.Controls
{
    /// <summary>
    /// Interaction logic for MultiSelectComboBox.xaml
    /// </summary>
    public partial class MultiSelectComboBox
    {
        private readonly ObservableCollection<MultiSelectComboBoxItem> _items;
        private IEnumerable _selectedItemsInternal;
        private string oldValue;
        private Style defaultStyle;

        public MultiSelectComboBox()
        {
            // The style is resolved before InitializeComponent so the XAML binding to
            // ComboBoxStyle finds a value when it is first applied. FindResource throws if no
            // "ValidationComboBoxStyle" resource is reachable.
            defaultStyle = FindResource("ValidationComboBoxStyle") as Style;
            // SetCurrentValue leaves the value source alone, so a style setter or binding from the
            // host can still replace this default.
            SetCurrentValue(ComboBoxStyleProperty, defaultStyle);
            InitializeComponent();

            // Each instance gets its own rule collections. Assigning them runs Validate through
            // the property callback. Rules added to an existing collection later do not trigger
            // revalidation.
            WarningValidationRules = new Collection<ValidationRule>();
            ErrorValidationRules = new Collection<ValidationRule>();
            this._items = new ObservableCollection<MultiSelectComboBoxItem>();
        }

        #region <Dependency Properties>

        /// <summary>
        /// The combo box item source.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource",
            typeof(IEnumerable), typeof(MultiSelectComboBox), new FrameworkPropertyMetadata(new List<object>(),
                OnItemsSourceChanged));

        /// <summary>
        /// The combo box selected items.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register("SelectedItems",
            typeof(IEnumerable), typeof(MultiSelectComboBox),
            new FrameworkPropertyMetadata(new List<object>(), OnSelectedItemsChanged));

        /// <summary>
        /// The combo box text.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text",
           typeof(string), typeof(MultiSelectComboBox), new PropertyMetadata(null, ComboboxTextPropertyChangedCallback, CoerceValueCallback));

        /// <summary>
        /// The combo box object display member.
        /// </summary>
        public static readonly DependencyProperty DisplayMemberProperty = DependencyProperty.Register("DisplayMember",
            typeof(string), typeof(MultiSelectComboBox),
            new FrameworkPropertyMetadata("Name", OnItemsSourceChanged));

        /// <summary>
        /// The combo box warning tool tip.
        /// </summary>
        public static readonly DependencyProperty WarningToolTipProperty = DependencyProperty.Register("WarningToolTip",
            typeof(string), typeof(MultiSelectComboBox), new PropertyMetadata());

        /// <summary>
        /// The combo box error tool tip.
        /// </summary>
        public static readonly DependencyProperty ErrorToolTipProperty = DependencyProperty.Register("ErrorToolTip",
            typeof(string), typeof(MultiSelectComboBox), new PropertyMetadata());

        /// <summary>
        /// Indicates if there is a warning to display on the combo box.
        /// </summary>
        public static readonly DependencyProperty HasWarningProperty = DependencyProperty.Register("HasWarning",
            typeof(bool), typeof(MultiSelectComboBox), new PropertyMetadata());

        /// <summary>
        /// Indicates if there is an error to display on the combo box.
        /// </summary>
        public static readonly DependencyProperty HasErrorProperty = DependencyProperty.Register("HasError",
            typeof(bool), typeof(MultiSelectComboBox), new PropertyMetadata());

        /// <summary>
        /// The combo box warning validation rules.
        /// </summary>
        public static readonly DependencyProperty WarningValidationRulesProperty =
            DependencyProperty.Register("WarningValidationRules", typeof(Collection<ValidationRule>),
                typeof(MultiSelectComboBox), new PropertyMetadata(null, ComboboxTextPropertyChangedCallback));

        /// <summary>
        /// The combo box error validation rules.
        /// </summary>
        public static readonly DependencyProperty ErrorValidationRulesProperty =
            DependencyProperty.Register("ErrorValidationRules", typeof(Collection<ValidationRule>),
                typeof(MultiSelectComboBox), new PropertyMetadata(null, ComboboxTextPropertyChangedCallback));

        /// <summary>
        /// The combo box style.
        /// </summary>
        public static readonly DependencyProperty ComboBoxStyleProperty =
            DependencyProperty.Register("ComboBoxStyle", typeof(Style), typeof(MultiSelectComboBox), new PropertyMetadata(null));

        /// <summary>
        /// The combo box object value member.
        /// </summary>
        public static readonly DependencyProperty ValueMemberProperty = DependencyProperty.Register("ValueMember",
            typeof(string), typeof(MultiSelectComboBox), new FrameworkPropertyMetadata("Id", OnItemsSourceChanged));

        #endregion

        /// <summary>
        /// Gets/Sets the style applied to the combo box.
        /// </summary>
        public Style ComboBoxStyle
        {
            get => (Style)GetValue(ComboBoxStyleProperty);
            set => SetValue(ComboBoxStyleProperty, value);
        }

        /// <summary>
        /// Gets/Sets the string warning tool tip.
        /// </summary>
        public string WarningToolTip
        {
            get => (string)GetValue(WarningToolTipProperty);
            private set => SetValue(WarningToolTipProperty, value);
        }

        /// <summary>
        /// Gets/Sets the string error tool tip.
        /// </summary>
        public string ErrorToolTip
        {
            get => (string)GetValue(ErrorToolTipProperty);
            private set => SetValue(ErrorToolTipProperty, value);
        }

        /// <summary>
        /// Gets/Sets the warning indicator.
        /// </summary>
        public bool HasWarning
        {
            get => (bool)GetValue(HasWarningProperty);
            private set => SetValue(HasWarningProperty, value);
        }

        /// <summary>
        /// Gets/Sets the error indicator.
        /// </summary>
        public bool HasError
        {
            get => (bool)GetValue(HasErrorProperty);
            private set => SetValue(HasErrorProperty, value);
        }

        /// <summary>
        /// Gets/Sets the collection of warning validation rules.  This must be a Collection of ValidationRule.
        /// </summary>
        public Collection<ValidationRule> WarningValidationRules
        {
            get => (Collection<ValidationRule>)GetValue(WarningValidationRulesProperty);
            set => SetValue(WarningValidationRulesProperty, value);
        }

        /// <summary>
        /// Gets/Sets the collection of error validation rules.  This must be a Collection of ValidationRule.
        /// </summary>
        public Collection<ValidationRule> ErrorValidationRules
        {
            get => (Collection<ValidationRule>)GetValue(ErrorValidationRulesProperty);
            set => SetValue(ErrorValidationRulesProperty, value);
        }

        /// <summary>
        /// Gets/Sets the string value display member.
        /// </summary>
        public string DisplayMember
        {
            get => (string)GetValue(DisplayMemberProperty);
            set => SetValue(DisplayMemberProperty, value);
        }

        /// <summary>
        /// Gets/Sets the string value value member.
        /// </summary>
        public string ValueMember
        {
            get => (string)GetValue(ValueMemberProperty);
            set => SetValue(ValueMemberProperty, value);
        }

        /// <summary>
        /// Gets/Sets the IEnumerable source for the items displayed.
        /// </summary>
        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// Gets/Sets the IEnumerable list of selected items from the combobox.
        /// </summary>
        public IEnumerable SelectedItems
        {
            get => (IEnumerable)GetValue(SelectedItemsProperty);
            set => SetValue(SelectedItemsProperty, value);
        }

        /// <summary>
        /// Writing here pushes the list to the public SelectedItems property, whose callback stores
        /// it back into the field, so both always hold the same reference.
        /// </summary>
        private IEnumerable SelectedItemsInternal
        {
            get => _selectedItemsInternal;
            set
            {
                _selectedItemsInternal = value;
                SelectedItems = SelectedItemsInternal;
            }
        }

        /// <summary>
        /// Gets/Sets the string value text content.
        /// </summary>
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        /// <summary>
        /// Event handler for item source changed.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var source = (MultiSelectComboBox)d;
            source.RefreshItemsSource();
        }

        /// <summary>
        /// Refreshed the source on the combobox.
        /// </summary>
        private void RefreshItemsSource()
        {
            // The list is cleared before the null check, so a null source leaves the drop-down
            // empty rather than stale.
            _items.Clear();
            if (ItemsSource == null)
            {
                return;
            }

            foreach (var item in ItemsSource)
            {
                // ToString is the display text only when DisplayMember is empty. Otherwise every
                // item must be non-null and expose a public property of that name, or GetPropValue
                // throws.
                var displayValue = item == null ? null : item.ToString();
                if (!string.IsNullOrEmpty(DisplayMember))
                {
                    displayValue = GetPropValue(item, DisplayMember)?.ToString();
                }

                object value = item;
                if (!string.IsNullOrEmpty(ValueMember))
                {
                    value = GetPropValue(item, ValueMember);
                }

                // The original object is kept so UpdateSelectedItems can hand the host its own
                // instances back. Rebuilt rows are matched against SelectedItems below.
                var itemSource = new MultiSelectComboBoxItem(displayValue, value, item);
                _items.Add(itemSource);
            }

            MultiSelectCombo.ItemsSource = _items;
            SelectNodes();
        }

        /// <summary>
        /// Event handler for the selected items property changed.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnSelectedItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var source = (MultiSelectComboBox)d;
            // The field is stored first because SelectNodes and SetTextFromSelectedItems both read
            // it.
            source.SetSelectedItems(e.NewValue);
            source.SelectNodes();
            source.SetTextFromSelectedItems();
        }

        /// <summary>
        /// A value that is not an IEnumerable is stored as null, and the later steps then do
        /// nothing.
        /// </summary>
        private void SetSelectedItems(object newSelectedItems)
        {
            _selectedItemsInternal = newSelectedItems as IEnumerable;
        }

        /// <summary>
        /// Sets the text value for the combo box.
        /// </summary>
        private void SetTextFromSelectedItems()
        {
            // A null selection leaves Text unchanged. Entries with a null or empty display value
            // are skipped, e.g. "A", "", "B" gives "A; B".
            if (SelectedItemsInternal != null)
            {
                var buffer = new List<string>();
                foreach (var item in SelectedItemsInternal)
                {
                    var displayValue = GetPropValue(item, DisplayMember)?.ToString();
                    if (!string.IsNullOrEmpty(displayValue))
                    {
                        buffer.Add(displayValue);
                    }
                }

                Text = string.Join("; ", buffer);
            }
        }

        /// <summary>
        /// Sets the text value for the combo box.
        /// </summary>
        private void SetText()
        {
            if (SelectedItemsInternal != null)
            {
                // Titles follow ItemsSource order, not the order of SelectedItems.
                var buffer = _items.Where(n => n.IsSelected).Select(n => n.Title).ToList();
                Text = string.Join("; ", buffer);
            }
        }

        /// <summary>
        /// Selects the nodes within the combobox that should be selected.
        /// </summary>
        private void SelectNodes()
        {
            if (SelectedItemsInternal == null)
            {
                return;
            }

            // Every row is cleared first, so a row ticked earlier but absent from the new set is
            // unticked.
            foreach (var row in _items)
            {
                row.IsSelected = false;
            }

            foreach (var item in SelectedItemsInternal)
            {
                var value = GetPropValue(item, ValueMember);
                // Matching uses the ValueMember value, not the reference, so the host may pass
                // different instances. Boxed values compare by value, e.g. two boxed ints of 5
                // match. With duplicate values, only the first row is ticked.
                var source = _items.FirstOrDefault(i => Equals(i.Value, value));
                if (source != null && !source.IsSelected)
                {
                    source.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Updates the internal selected items collection.
        /// </summary>
        private void UpdateSelectedItems()
        {
            // A new list every time makes the value differ by reference from the previous one, so
            // the SelectedItems change callback and any binding always fire.
            var selectedItems = new List<object>();
            foreach (var item in _items)
            {
                if (item.IsSelected)
                {
                    selectedItems.Add(item.Item);
                }
            }

            SelectedItemsInternal = selectedItems;
        }

        /// <summary>
        /// Get the property value from the object.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        private static object GetPropValue(object source, string propertyName)
        {
            // An empty name stands for the item itself, as in RefreshItemsSource. GetProperty
            // returns null for an unknown or non-public name, and GetValue then throws. A null
            // source also throws.
            if (string.IsNullOrEmpty(propertyName))
            {
                return source;
            }

            return source.GetType().GetProperty(propertyName).GetValue(source, null);
        }

        /// <summary>
        /// Event handler for the check box.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            UpdateSelectedItems();
            SetText();
        }

        private void ComboBoxPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is ComboBoxItem cbi && cbi.Content is MultiSelectComboBoxItem mscbi)
            {
                // With an items source, the container's Content is the bound data row, so the row
                // is toggled directly.
                mscbi.IsSelected = !mscbi.IsSelected;
            }

            // The selection and text are refreshed even when the cast fails, which keeps them in
            // step with the rows.
            UpdateSelectedItems();
            SetText();
            // Marking the press handled stops the item and its check box from acting on it. The
            // item is not selected, and the toggle above is the only one per click.
            e.Handled = true;
        }

        private void MultiSelectCombo_OnDropDownClosed(object sender, EventArgs e)
        {
            // The joined titles are rewritten when the list closes, so the editable box shows the
            // summary again.
            SetText();
        }

        private static void ComboboxTextPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            Validate(dependencyObject);
        }

        /// <summary>
        /// Determines if there was an error or warning for the form validation.
        /// </summary>
        /// <param name="dependencyObject"></param>
        private static void Validate(DependencyObject dependencyObject)
        {
            if (!(dependencyObject is MultiSelectComboBox comboBox))
            {
                return;
            }

            // Indicators and tool tips are reset first, so a rule set that now passes clears them.
            comboBox.HasError = false;
            comboBox.HasWarning = false;
            comboBox.WarningToolTip = string.Empty;
            comboBox.ErrorToolTip = string.Empty;

            // A disabled control shows no warning or error.
            if (!comboBox.IsEnabled)
            {
                return;
            }

            if (comboBox.WarningValidationRules != null)
            {
                // Rules receive the joined Text, e.g. "A; B". Select is lazy, so after the first
                // failing rule the break stops later rules from running. That first failure
                // supplies the tooltip.
                foreach (var result in comboBox.WarningValidationRules.Select(warningValidationRule => warningValidationRule.Validate(comboBox.Text, System.Globalization.CultureInfo.CurrentCulture)).Where(result => !result.IsValid))
                {
                    comboBox.HasWarning = !result.IsValid;
                    comboBox.WarningToolTip = result.ErrorContent != null ? result.ErrorContent.ToString() : string.Empty;
                    break;
                }
            }

            // Error rules run after the warning rules, so both icons can show at once.
            if (comboBox.ErrorValidationRules != null)
            {
                foreach (var result in comboBox.ErrorValidationRules.Select(errorValidationRules => errorValidationRules.Validate(comboBox.Text, System.Globalization.CultureInfo.CurrentCulture)).Where(result => !result.IsValid))
                {
                    comboBox.HasError = !result.IsValid;
                    comboBox.ErrorToolTip = result.ErrorContent != null ? result.ErrorContent.ToString() : string.Empty;
                    return;
                }
            }
        }

        private static object CoerceValueCallback(DependencyObject dependencyObject, object value)
        {
            // Setting Text to null when it is already null raises no change callback, but coercion
            // still runs. This keeps validation happening on that path. The value is returned
            // unchanged.
            if (value == null)
            {
                Validate(dependencyObject);
            }

            return value;
        }
    }
}
