/*
 * A user control that wraps an arbitrary child, taken from its XAML content through the
 * ContentProperty attribute. It also exposes a ValidationFieldModel and an icon vertical alignment
 * for its markup to bind to. The code-behind only registers these properties and loads the markup.
 */
using VALVINEX.Common.UI.TreeListSupport;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace VALVINEX.Common.UI.Controls
{
    [ContentProperty("Child")]
    public partial class ValidationDecorator : UserControl
    {
        /// <summary>
        /// The default alignment is Top. The property's spelling is part of its registered name, so
        /// bindings must use it exactly.
        /// </summary>
        public static readonly DependencyProperty IconVertivalAlignmentProperty = DependencyProperty.Register("IconVertivalAlignment", typeof(VerticalAlignment), typeof(ValidationDecorator), new PropertyMetadata(VerticalAlignment.Top));
        public static readonly DependencyProperty ChildProperty = DependencyProperty.Register("Child", typeof(object), typeof(ValidationDecorator), new PropertyMetadata(null));
        /// <summary>
        /// The cast selects the default-value constructor. Without it, as on the line above, null
        /// binds to the callback overload, which also leaves the default at null.
        /// </summary>
        public static readonly DependencyProperty ValidationProperty = DependencyProperty.Register("Validation", typeof(ValidationFieldModel), typeof(ValidationDecorator), new PropertyMetadata((object)null));

        public VerticalAlignment IconVertivalAlignment
        {
            get => (VerticalAlignment)GetValue(IconVertivalAlignmentProperty);
            set => SetValue(IconVertivalAlignmentProperty, value);
        }

        public object Child
        {
            get => GetValue(ChildProperty);
            set => SetValue(ChildProperty, value);
        }

        public ValidationFieldModel Validation
        {
            get => (ValidationFieldModel)GetValue(ValidationProperty);
            set => SetValue(ValidationProperty, value);
        }

        public ValidationDecorator()
        {
            InitializeComponent();
        }
    }
}
