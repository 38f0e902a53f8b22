/*
 * A combo box wrapper whose SelectedItem is checked against two caller-supplied lists of WPF
 * ValidationRule objects, one for warnings and one for errors. Its outcome is published through
 * HasWarning, HasError and the two tooltip properties, which the XAML style can bind to. The
 * static Validate method holds all the checking logic. It is reached from the SelectedItem change
 * callback, from the coerce callback when ValidateIfValueNotChanged is set, and whenever either
 * rule collection is replaced. A focus handler pushes a LostFocus-triggered SelectedItem binding
 * back to its source once keyboard focus leaves the control.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace VALVINEX.Common.UI.Controls
{
    public partial class CustomValidationComboBoxWithSelectedItem : UserControl
    {
        private Style defaultStyle;

        /// <summary>
        /// The rule collections are created before InitializeComponent so that rules declared in
        /// XAML are added to them. Assigning them runs Validate, which only clears the flags while
        /// the rules are empty. SetCurrentValue installs the looked-up style without making it a
        /// local value, and FindResource throws if the key is not found.
        /// </summary>
        public CustomValidationComboBoxWithSelectedItem()
        {
            var defaultStyleResourceKey = "ValidationComboBoxStyle";
            defaultStyle = FindResource(defaultStyleResourceKey) as Style;
            SetCurrentValue(ComboBoxStyleProperty, defaultStyle);
            WarningValidationRules = new Collection<ValidationRule>();
            ErrorValidationRules = new Collection<ValidationRule>();
            InitializeComponent();
        }

        /// <summary>
        /// The changed callback fires only when the effective value differs from the old one. The
        /// coerce callback runs on every set, including a set to the same item.
        /// </summary>
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            "SelectedItem",
            typeof(object),
            typeof(CustomValidationComboBoxWithSelectedItem),
            new PropertyMetadata(null, SelectedItemPropertyChangedCallback, CoerceValueCallback));

        public object SelectedItem
        {
            get
            {
                return GetValue(SelectedItemProperty);
            }
            set
            {
                SetValue(SelectedItemProperty, value);
            }
        }

        public static readonly DependencyProperty WarningToolTipProperty = DependencyProperty.Register(
            "WarningToolTip",
            typeof(string),
            typeof(CustomValidationComboBoxWithSelectedItem));

        public static readonly DependencyProperty ErrorToolTipProperty = DependencyProperty.Register(
            "ErrorToolTip",
            typeof(string),
            typeof(CustomValidationComboBoxWithSelectedItem));

        public static readonly DependencyProperty HasWarningProperty = DependencyProperty.Register(
            "HasWarning",
            typeof(bool),
            typeof(CustomValidationComboBoxWithSelectedItem));

        public static readonly DependencyProperty HasErrorProperty = DependencyProperty.Register(
            "HasError",
            typeof(bool),
            typeof(CustomValidationComboBoxWithSelectedItem));

        /// <summary>
        /// Both rule collections share the SelectedItem change callback, so assigning a new
        /// collection re-runs Validate. Adding a rule to the existing collection does not re-run
        /// it.
        /// </summary>
        public static readonly DependencyProperty WarningValidationRulesProperty = DependencyProperty.Register(
            "WarningValidationRules",
            typeof(Collection<ValidationRule>),
            typeof(CustomValidationComboBoxWithSelectedItem),
            new PropertyMetadata(null, SelectedItemPropertyChangedCallback));

        public static readonly DependencyProperty ErrorValidationRulesProperty = DependencyProperty.Register(
            "ErrorValidationRules",
            typeof(Collection<ValidationRule>),
            typeof(CustomValidationComboBoxWithSelectedItem),
            new PropertyMetadata(null, SelectedItemPropertyChangedCallback));

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource",
            typeof(IEnumerable),
            typeof(CustomValidationComboBoxWithSelectedItem));

        public static readonly DependencyProperty ItemTemplateProperty = DependencyProperty.Register(
            "ItemTemplate",
            typeof(DataTemplate),
            typeof(CustomValidationComboBoxWithSelectedItem));

        public static readonly DependencyProperty ComboBoxStyleProperty = DependencyProperty.Register(
            "ComboBoxStyle",
            typeof(Style),
            typeof(CustomValidationComboBoxWithSelectedItem),
             new PropertyMetadata(null));

        /// <summary>
        /// Defaults to false, so re-selecting the current item normally skips validation.
        /// </summary>
        public static readonly DependencyProperty ValidateIfValueNotChangedProperty = DependencyProperty.Register(
            "ValidateIfValueNotChanged",
            typeof(bool),
            typeof(CustomValidationComboBoxWithSelectedItem),
            new PropertyMetadata(false));

        public Style ComboBoxStyle
        {
            get
            {
                return (Style)GetValue(ComboBoxStyleProperty);
            }
            set
            {
                SetValue(ComboBoxStyleProperty, value);
            }
        }

        public bool ValidateIfValueNotChanged
        {
            get
            {
                return (bool)GetValue(ValidateIfValueNotChangedProperty);
            }
            set
            {
                SetValue(ValidateIfValueNotChangedProperty, value);
            }
        }

        /// <summary>
        /// This and the next three status properties have private CLR setters, and within this
        /// class only Validate writes them.
        /// </summary>
        public string WarningToolTip
        {
            get
            {
                return (string)GetValue(WarningToolTipProperty);
            }
            private set
            {
                SetValue(WarningToolTipProperty, value);
            }
        }

        public string ErrorToolTip
        {
            get
            {
                return (string)GetValue(ErrorToolTipProperty);
            }
            private set
            {
                SetValue(ErrorToolTipProperty, value);
            }
        }

        public bool HasWarning
        {
            get
            {
                return (bool)GetValue(HasWarningProperty);
            }
            private set
            {
                SetValue(HasWarningProperty, value);
            }
        }

        public bool HasError
        {
            get
            {
                return (bool)GetValue(HasErrorProperty);
            }
            private set
            {
                SetValue(HasErrorProperty, value);
            }
        }

        public Collection<ValidationRule> WarningValidationRules
        {
            get
            {
                return (Collection<ValidationRule>)GetValue(WarningValidationRulesProperty);
            }
            set
            {
                SetValue(WarningValidationRulesProperty, value);
            }
        }

        public Collection<ValidationRule> ErrorValidationRules
        {
            get
            {
                return (Collection<ValidationRule>)GetValue(ErrorValidationRulesProperty);
            }
            set
            {
                SetValue(ErrorValidationRulesProperty, value);
            }
        }

        public IEnumerable ItemsSource
        {
            get
            {
                return (IEnumerable)GetValue(ItemsSourceProperty);
            }

            set
            {
                SetValue(ItemsSourceProperty, value);
            }
        }

        public DataTemplate ItemTemplate
        {
            get
            {
                return (DataTemplate)GetValue(ItemTemplateProperty);
            }

            set
            {
                SetValue(ItemTemplateProperty, value);
            }
        }

        /// <summary>
        /// When the new value parses as true, it pushes the ItemsSource binding back to its source.
        /// A false value, or any value whose text does not parse as a bool, does nothing.
        /// </summary>
        private static void IsPopUpOpenedPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            bool newValue;
            if (bool.TryParse(dependencyPropertyChangedEventArgs.NewValue.ToString(), out newValue) && newValue)
            {
                var comboBoxCustomItemsControl = dependencyObject as CustomValidationComboBoxWithSelectedItem;
                var expression = comboBoxCustomItemsControl?.GetBindingExpression(ItemsSourceProperty);
                expression?.UpdateSource();
            }
        }

        private static void SelectedItemPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            Validate(dependencyObject);
        }

        /// <summary>
        /// Coercion runs before the new value is stored, so Validate here still reads the previous
        /// SelectedItem. When the value actually changes, the change callback validates again with
        /// the new item. The value itself is always returned unchanged.
        /// </summary>
        private static object CoerceValueCallback(DependencyObject dependencyObject, object value)
        {
            var currentControl = dependencyObject as CustomValidationComboBoxWithSelectedItem;

            if (currentControl != null && currentControl.ValidateIfValueNotChanged)
            {
                Validate(dependencyObject);
            }

            return value;
        }

        /// <summary>
        /// Warning and error rules are evaluated independently against SelectedItem using the
        /// current culture. Both HasWarning and HasError can therefore end up true at the same
        /// time.
        /// </summary>
        private static void Validate(DependencyObject dependencyObject)
        {
            var currentComboBox = dependencyObject as CustomValidationComboBoxWithSelectedItem;
            if (currentComboBox == null)
            {
                return;
            }

            // Only these three are reset. ErrorToolTip keeps its previous text until an error rule
            // fails again.
            currentComboBox.HasError = false;
            currentComboBox.HasWarning = false;
            currentComboBox.WarningToolTip = string.Empty;

            // A disabled control ends with both flags false and an empty warning tooltip, whatever
            // the rules would say.
            if (!currentComboBox.IsEnabled)
            {
                return;
            }

            // Select and Where are lazy and the loop breaks on the first hit, so rules after the
            // first failing one are never run. Example: rules [A passes, B fails with "x", C fails
            // with "y"] give HasWarning true and tooltip "x", and C is not evaluated.
            if (currentComboBox.WarningValidationRules != null)
            {
                //checking for warning 
                foreach (var warning in currentComboBox.WarningValidationRules.Select(warningValidationRule => warningValidationRule.Validate(currentComboBox.SelectedItem, CultureInfo.CurrentCulture)).Where(result => !result.IsValid))
                {
                    currentComboBox.HasWarning = !warning.IsValid;
                    // A failing rule with null ErrorContent still raises the warning, with an
                    // empty tooltip.
                    currentComboBox.WarningToolTip = warning.ErrorContent != null ? warning.ErrorContent.ToString() : string.Empty;
                    break;
                }
            }

            if (currentComboBox.ErrorValidationRules != null)
            {
                // Same first-failure-wins scheme as the warnings. Return has the same effect as
                // break here because nothing follows the loop.
                foreach (var validationResult in currentComboBox.ErrorValidationRules.Select(errorValidationRules => errorValidationRules.Validate(currentComboBox.SelectedItem, CultureInfo.CurrentCulture)).Where(result => !result.IsValid))
                {
                    currentComboBox.HasError = !validationResult.IsValid;
                    currentComboBox.ErrorToolTip = validationResult.ErrorContent != null ? validationResult.ErrorContent.ToString() : string.Empty;
                    return;
                }
            }
        }

        /// <summary>
        /// Fires when focus leaves the control and all of its children. Only a SelectedItem binding
        /// with UpdateSourceTrigger LostFocus is pushed, and bindings with other triggers are left
        /// to the binding engine.
        /// </summary>
        private void CustomValidationComboBoxWithSelectedItemOnIsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue == false)
            {
                var expression = GetBindingExpression(SelectedItemProperty);
                if (expression != null && expression.ParentBinding.UpdateSourceTrigger == UpdateSourceTrigger.LostFocus)
                {
                    expression.UpdateSource();
                }
            }
        }
    }
}
