/*
 * A text box control that checks MainText against two rule lists: the first failing warning rule
 * sets HasWarning and WarningToolTip, and the first failing error rule sets HasError and
 * ErrorToolTip. Validation runs when MainText changes, when a new error-rule collection is
 * assigned, when a null text is coerced, when IsEnabled flips and on each Loaded. Each pass first
 * clears both states and stops early while the control is disabled. With DisallowInvalidValue on,
 * every error-free pass stores MainText in ValidTextValue, and losing focus while in error puts
 * that stored text back.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace VALVINEX.Common.UI.Controls
{
	public partial class ValidationTextBox : UserControl
	{
		#region Const and readonly members

		public static readonly DependencyProperty WarningToolTipProperty = DependencyProperty.Register("WarningToolTip", typeof(string), typeof(ValidationTextBox));
		public static readonly DependencyProperty ErrorToolTipProperty = DependencyProperty.Register("ErrorToolTip", typeof(string), typeof(ValidationTextBox));
		public static readonly DependencyProperty HasWarningProperty = DependencyProperty.Register("HasWarning", typeof(bool), typeof(ValidationTextBox));
		public static readonly DependencyProperty HasFocusInsideProperty = DependencyProperty.Register("HasFocusInside", typeof(bool), typeof(ValidationTextBox), new UIPropertyMetadata(false));
		public static readonly DependencyProperty HasErrorProperty = DependencyProperty.Register("HasError", typeof(bool), typeof(ValidationTextBox));
		public static readonly DependencyProperty TextForShownProperty = DependencyProperty.Register("TextForShown", typeof(string), typeof(ValidationTextBox));
		public static readonly DependencyProperty ShowTextForShownProperty = DependencyProperty.Register("ShowTextForShown", typeof(bool), typeof(ValidationTextBox), new PropertyMetadata(false));
		/// <summary>
		/// The coerce callback runs on every assignment, including one that leaves the value
		/// unchanged, while the change callback runs only when the value actually changes.
		/// </summary>
		public static readonly DependencyProperty MainTextProperty = DependencyProperty.Register("MainText", typeof(string), typeof(ValidationTextBox), new PropertyMetadata(null, MainTextPropertyChangedCallback, CoerceValueCallback));
		/// <summary>
		/// Each instance gets its own collection in the constructor. Changing this collection
		/// does not trigger revalidation.
		/// </summary>
		public static readonly DependencyProperty WarningValidationRulesProperty = DependencyProperty.Register("WarningValidationRules", typeof(Collection<ValidationRule>), typeof(ValidationTextBox), new PropertyMetadata(new Collection<ValidationRule>()));
		/// <summary>
		/// Each instance gets its own collection in the constructor. Assigning a new
		/// collection revalidates the current text.
		/// </summary>
		public static readonly DependencyProperty ErrorValidationRulesProperty = DependencyProperty.Register("ErrorValidationRules", typeof(Collection<ValidationRule>), typeof(ValidationTextBox), new PropertyMetadata(new Collection<ValidationRule>(), MainTextPropertyChangedCallback));
		/// <summary>
		/// This property has no callback, so switching it on takes effect only at the next
		/// validation pass.
		/// </summary>
		public static readonly DependencyProperty DisallowInvalidValueProperty = DependencyProperty.Register("DisallowInvalidValue", typeof(bool), typeof(ValidationTextBox));
		public static readonly DependencyProperty ValidTextValueProperty = DependencyProperty.Register("ValidTextValue", typeof(string), typeof(ValidationTextBox));
		public static readonly DependencyProperty TextBoxStyleProperty = DependencyProperty.Register("TextBoxStyle", typeof(Style), typeof(ValidationTextBox), new PropertyMetadata(null));
		public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(ValidationTextBox), new PropertyMetadata(false));

		#endregion Const and readonly members

		#region Fields

		private readonly Style defaultStyle;

		#endregion Fields

		#region Constructors

		public ValidationTextBox()
		{
			// The style is looked up before InitializeComponent, while the control has no parent,
			// so the key must resolve from application or theme resources; FindResource throws if
			// the key is missing.
			this.defaultStyle = this.FindResource("ValidationTextBoxStyle") as Style;
			// SetCurrentValue is used so that a TextBoxStyle assigned later in markup or by a
			// binding takes precedence over this default.
			this.SetCurrentValue(TextBoxStyleProperty, this.defaultStyle);

			this.InitializeComponent();
			// Rules added in markup go into this control's own collections, not a shared default.
			this.SetCurrentValue(WarningValidationRulesProperty, new Collection<ValidationRule>());
			// Replacing the error collection fires MainTextPropertyChangedCallback, so one
			// validation pass runs here against an empty rule list.
			this.SetCurrentValue(ErrorValidationRulesProperty, new Collection<ValidationRule>());
			// A disabled control clears its warning and error, so the states must be recomputed
			// whenever IsEnabled flips. The descriptor holds the control strongly, so the handler
			// is dropped while the control is out of the tree and restored, with the states
			// recomputed, when it is loaded again.
			var isEnabledDescriptor = DependencyPropertyDescriptor.FromProperty(UIElement.IsEnabledProperty, typeof(ValidationTextBox));
			isEnabledDescriptor.AddValueChanged(this, OnIsEnabledChanged);
			this.Unloaded += (sender, e) => isEnabledDescriptor.RemoveValueChanged(this, OnIsEnabledChanged);
			this.Loaded += (sender, e) =>
			{
				// Removing the handler before adding it prevents a second subscription when Loaded
				// fires again without an Unloaded in between.
				isEnabledDescriptor.RemoveValueChanged(this, OnIsEnabledChanged);
				isEnabledDescriptor.AddValueChanged(this, OnIsEnabledChanged);
				// This pass also picks up rules added to WarningValidationRules in markup, because
				// changing that collection does not trigger validation by itself.
				Validate(this);
			};
		}

		#endregion Constructors

		#region Properties

		public Style TextBoxStyle
		{
			get => (Style)GetValue(TextBoxStyleProperty);
			set => SetValue(TextBoxStyleProperty, value);
		}

		/// <summary>
		/// Exposes the inner text box element so that callers can reach its members directly.
		/// </summary>
		public TextBox TextBox => this.textBox;

		public bool IsReadOnly
		{
			get => (bool)GetValue(IsReadOnlyProperty);
			set => SetValue(IsReadOnlyProperty, value);
		}

		/// <summary>
		/// The property is write-only and only true has an effect. Setting false later does not
		/// undo the multiline settings; a NaN height lets the box size itself to its content.
		/// </summary>
		public bool IsMultiLine
		{
			set
			{
				if (value == true)
				{
					this.textBox.Height = double.NaN;
					this.textBox.AcceptsReturn = true;
					this.textBox.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
					this.textBox.TextWrapping = TextWrapping.Wrap;
					this.textBox.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
				}
			}
		}

		/// <summary>
		/// Only the two focus handlers below change this value.
		/// </summary>
		public bool HasFocusInside
		{
			get => (bool)GetValue(HasFocusInsideProperty);
			private set => SetValue(HasFocusInsideProperty, value);
		}

		public string WarningToolTip
		{
			get => (string)GetValue(WarningToolTipProperty);

			private set => SetValue(WarningToolTipProperty, value);
		}

		public string ErrorToolTip
		{
			get => (string)GetValue(ErrorToolTipProperty);

			private set => SetValue(ErrorToolTipProperty, value);
		}

		public bool HasWarning
		{
			get => (bool)GetValue(HasWarningProperty);

			private set => SetValue(HasWarningProperty, value);
		}

		public bool HasError
		{
			get => (bool)GetValue(HasErrorProperty);

			private set => SetValue(HasErrorProperty, value);
		}

		public string TextForShown
		{
			get => (string)GetValue(TextForShownProperty);

			set => SetValue(TextForShownProperty, value);
		}

		public bool ShowTextForShown
		{
			get => (bool)GetValue(ShowTextForShownProperty);

			set => SetValue(ShowTextForShownProperty, value);
		}

		public string MainText
		{
			get => (string)GetValue(MainTextProperty);
			set => SetValue(MainTextProperty, value);
		}

		public bool DisallowInvalidValue
		{
			get => (bool)GetValue(DisallowInvalidValueProperty);
			set => SetValue(DisallowInvalidValueProperty, value);
		}

		/// <summary>
		/// Validate overwrites this value on each error-free pass while DisallowInvalidValue is on.
		/// </summary>
		public string ValidTextValue
		{
			get => (string)GetValue(ValidTextValueProperty);
			set => SetValue(ValidTextValueProperty, value);
		}

		public Collection<ValidationRule> WarningValidationRules
		{
			get => (Collection<ValidationRule>)GetValue(WarningValidationRulesProperty);
			set => SetValue(WarningValidationRulesProperty, value);
		}

		public Collection<ValidationRule> ErrorValidationRules
		{
			get => (Collection<ValidationRule>)GetValue(ErrorValidationRulesProperty);
			set => SetValue(ErrorValidationRulesProperty, value);
		}

		#endregion Properties

		#region Methods

		private static void MainTextPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
		{
			Validate(dependencyObject);
		}

		private static void Validate(DependencyObject dependencyObject)
		{
			// A callback from any other type of object does nothing.
			if (!(dependencyObject is ValidationTextBox currentTextBox))
			{
				return;
			}

			// Clearing the states first means a disabled control shows neither a warning nor an
			// error, and an old tooltip does not outlive rules that now pass.
			currentTextBox.HasError = false;
			currentTextBox.HasWarning = false;
			currentTextBox.WarningToolTip = string.Empty;
			currentTextBox.ErrorToolTip = string.Empty;
			if (!currentTextBox.IsEnabled)
			{
				return;
			}

			if (currentTextBox.WarningValidationRules != null)
			{
				// Select runs lazily and the loop breaks after the first failing result, so later
				// rules are not evaluated. For rules [A passes, B fails, C fails], the tooltip is
				// B's message and C never runs. Rules may receive a null MainText, and a null
				// ErrorContent gives an empty tooltip.
				foreach (var result in currentTextBox.WarningValidationRules.Select(warningValidationRule => warningValidationRule.Validate(currentTextBox.MainText, CultureInfo.CurrentCulture)).Where(result => result.IsValid == false))
				{
					currentTextBox.HasWarning = !result.IsValid;
					currentTextBox.WarningToolTip = result.ErrorContent?.ToString() ?? string.Empty;
					break;
				}
			}

			if (currentTextBox.ErrorValidationRules != null)
			{
				// The error rules are checked independently of the warning rules, so HasWarning
				// and HasError can both be true after the same pass.
				foreach (var result in currentTextBox.ErrorValidationRules.Select(errorValidationRules => errorValidationRules.Validate(currentTextBox.MainText, CultureInfo.CurrentCulture)).Where(result => result.IsValid == false))
				{
					currentTextBox.HasError = !result.IsValid;
					currentTextBox.ErrorToolTip = result.ErrorContent?.ToString() ?? string.Empty;
					break;
				}
			}

			// For example, typing "12" while it passes stores "12"; then "12x" fails and
			// ValidTextValue keeps "12".
			if (currentTextBox.DisallowInvalidValue && currentTextBox.HasError == false)
			{
				currentTextBox.ValidTextValue = currentTextBox.MainText;
			}
		}

		#endregion Methods

		#region Event handlers

		private void OnIsEnabledChanged(object sender, EventArgs e)
		{
			Validate(this);
		}

		#endregion Event handlers

		private void TextBoxGotFocus(object sender, RoutedEventArgs e)
		{
			this.HasFocusInside = true;
		}

		private void TextBoxLostFocus(object sender, RoutedEventArgs e)
		{
			this.HasFocusInside = false;
			// Assigning MainText runs validation again through the change callback, which clears
			// HasError if the restored text passes. If no valid text was ever stored,
			// ValidTextValue is null and MainText becomes null.
			if (DisallowInvalidValue && HasError && MainText != null)
			{
				MainText = ValidTextValue;
			}
		}

		/// <summary>
		/// The value is returned unchanged. The only side effect is a validation pass on null,
		/// which covers setting null when MainText is already null, the case where the change
		/// callback does not fire.
		/// </summary>
		private static object CoerceValueCallback(DependencyObject dependencyObject, object value)
		{
			if (value == null)
			{
				Validate(dependencyObject);
			}

			return value;
		}
	}
}
