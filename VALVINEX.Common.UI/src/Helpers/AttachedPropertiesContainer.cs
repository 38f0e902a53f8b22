/*
 * Registers three attached boolean flags that any element can carry, each read and written on that
 * element through a static Get/Set pair. ReadOnly defaults to false. The two disabled-state flags
 * default to true, so an element that never sets them keeps both the opacity and the foreground
 * changes.
 */
using System.Windows;

namespace VALVINEX.Common.UI.Helpers
{
    public class AttachedPropertiesContainer : DependencyObject
    {
        /// <summary>
        /// This class is the owner type, so XAML reaches the property through this class name. An
        /// element that never sets ReadOnly reads false.
        /// </summary>
        public static readonly DependencyProperty ReadOnlyProperty =
            DependencyProperty.RegisterAttached("ReadOnly", typeof(bool), typeof(AttachedPropertiesContainer), new PropertyMetadata(false));

        public static readonly DependencyProperty ApplyOpacityIfDisabledProperty =
            DependencyProperty.RegisterAttached("ApplyOpacityIfDisabled", typeof(bool), typeof(AttachedPropertiesContainer), new PropertyMetadata(true));

        public static readonly DependencyProperty ChangeForegroundIfDisabledProperty =
            DependencyProperty.RegisterAttached("ChangeForegroundIfDisabled", typeof(bool), typeof(AttachedPropertiesContainer), new PropertyMetadata(true));

        /// <summary>
        /// The static Set/Get pairs are named after the registered names, which is how XAML
        /// resolves the attached properties. Each Get casts straight to bool, which works because
        /// every registration supplies a bool default.
        /// </summary>
        public static void SetChangeForegroundIfDisabled(DependencyObject element, bool value)
        {
            element.SetValue(ChangeForegroundIfDisabledProperty, value);
        }

        public static bool GetChangeForegroundIfDisabled(DependencyObject element)
        {
            return (bool)element.GetValue(ChangeForegroundIfDisabledProperty);
        }

        public static void SetApplyOpacityIfDisabled(DependencyObject element, bool value)
        {
            element.SetValue(ApplyOpacityIfDisabledProperty, value);
        }

        public static bool GetApplyOpacityIfDisabled(DependencyObject element)
        {
            return (bool)element.GetValue(ApplyOpacityIfDisabledProperty);
        }

        public static void SetReadOnly(DependencyObject element, bool value)
        {
            element.SetValue(ReadOnlyProperty, value);
        }

        public static bool GetReadOnly(DependencyObject element)
        {
            return (bool)element.GetValue(ReadOnlyProperty);
        }
    }
}
