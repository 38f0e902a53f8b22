/*
 * Hosts arbitrary content and republishes computed flags for the XAML to bind to. Two dependency
 * properties drive it. Changing PresenterContent raises HasPresenterContent and, when IsFocusable
 * is set, moves keyboard focus to the first focusable element inside the control. Changing Options
 * raises the layout and border flags and refreshes the BackgroundBrush resource. Recursive helpers
 * walk the visual tree upward to a window and downward to a focusable element.
 */
using VALVINEX.Common.UI.ContentControlConfiguration;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace VALVINEX.Common.UI.Controls
{
    public partial class ContentPresenterControl : UserControl, INotifyPropertyChanged
    {
        public ContentPresenterControl()
            => InitializeComponent();

        /// <summary>
        /// Defaults to true, so content changes move focus unless a host turns this off.
        /// </summary>
        public static readonly DependencyProperty IsFocusableProperty
            = DependencyProperty.Register("IsFocusable", typeof(bool), typeof(ContentPresenterControl),
                new PropertyMetadata(true));
        public bool IsFocusable { get => (bool)GetValue(IsFocusableProperty); set => SetValue(IsFocusableProperty, value); }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
         => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public static readonly DependencyProperty PresenterContentProperty
            = DependencyProperty.Register("PresenterContent", typeof(object), typeof(ContentPresenterControl),
                new PropertyMetadata(PresenterContentChangedCallback));

        public object PresenterContent
        {
            get => GetValue(PresenterContentProperty);
            set
            {
                // Changes made through bindings or SetValue skip this setter, which is why the
                // change callback raises the same notification.
                SetValue(PresenterContentProperty, value);
                OnPropertyChanged(nameof(HasPresenterContent));
            }
        }

        #region Options Options

        private static void ContentOptionsChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if(d is ContentPresenterControl c) {
                c.OnPropertyChanged(nameof(IsStretchContentToParentControl));
                c.OnPropertyChanged(nameof(ShowControlBorder));
                // Replaces the resource on the control itself, so lookups from inside it find the
                // options' brush, or a half-transparent gray when Options or its Background is
                // null.
                c.Resources["BackgroundBrush"] = c.Options?.Background ?? new SolidColorBrush(Colors.Gray) { Opacity = .5 };
            }
        }

        public static readonly DependencyProperty OptionsProperty
            = DependencyProperty.Register("Options", typeof(ContentOptions), typeof(ContentPresenterControl),
                new PropertyMetadata(ContentOptionsChangedCallback));
        public ContentOptions Options { get => (ContentOptions)GetValue(OptionsProperty); set { SetValue(OptionsProperty, value); OnPropertyChanged(nameof(IsStretchContentToParentControl)); } }

        #endregion Options Options

        private static void PresenterContentChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if(d is ContentPresenterControl c) {
                c.OnPropertyChanged(nameof(HasPresenterContent));
                if(c.IsFocusable) {
                    var parentWindow = GetParentWindow(c);
                    // Focus is only attempted for non-null content; clearing the content leaves
                    // focus where it is.
                    if(c.HasPresenterContent) {
                        GetFocusableChild(c)?.Focus();
                    }
                }
            }
        }


        /// <summary>
        /// Climbs one visual parent per call until a Window is found, and returns null when the
        /// chain ends first, such as before the control is placed in a window.
        /// </summary>
        public static Window GetParentWindow(DependencyObject child)
        {
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);
            if ((parentObject == null))
            {
                return null;
            }
            if(parentObject is Window)
            {
                return (Window)parentObject;
            }
            else
            {
                return GetParentWindow(parentObject);
            }
        }

        /// <summary>
        /// Searches depth-first in child order over descendants only, so the control itself is
        /// never returned. For a Grid holding a TextBox, the Grid is not focusable, so its children
        /// are searched and the TextBox is returned. Children that are not UIElements are skipped
        /// along with their subtrees.
        /// </summary>
        public static UIElement GetFocusableChild(DependencyObject control)
        {
            foreach (int i in Enumerable.Range(0, VisualTreeHelper.GetChildrenCount(control)))
            {
                var child = VisualTreeHelper.GetChild(control, i);
                if(child is UIElement) {
                    if(((UIElement)child).Focusable)
                    {
                        return (UIElement)child;
                    }
                    UIElement focusableChild = GetFocusableChild(child);
                    if ((focusableChild != null))
                    {
                        return focusableChild;
                    }
                }
            }
            return null;
        }

        public bool HasPresenterContent => PresenterContent != null;
        /// <summary>
        /// False when Options is null or its layout option is any other type.
        /// </summary>
        public bool IsStretchContentToParentControl => Options?.LayoutOption is LayoutContentFillToParentOption;
        /// <summary>
        /// Shows the border by default when Options is null.
        /// </summary>
        public bool ShowControlBorder => Options?.ShowControlBorder ?? true;
    }
}
