/*
 * A WPF control with no members of its own, whose look comes entirely from the default style keyed
 * to its type.
 */
using System.Windows;
using System.Windows.Controls;

namespace VALVINEX.Common.UI.TreeListSupport
{
    public class RowExpander : Control
    {
        static RowExpander()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RowExpander), new FrameworkPropertyMetadata(typeof(RowExpander)));
        }
    }
}
