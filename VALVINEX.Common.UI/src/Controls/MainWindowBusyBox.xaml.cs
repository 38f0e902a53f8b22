/*
 * A user control that exposes five dependency properties for its markup to bind to: hosted
 * content, a busy flag, a busy message, cancel-button visibility and a cancel command. The
 * code-behind only registers these properties and loads the markup, so any busy overlay or cancel
 * behaviour lives in the XAML bindings.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VALVINEX.Common.UI.Controls
{
    /// <summary>
    /// Interaction logic for MainWindowBusyBox.xaml
    /// </summary>
    public partial class MainWindowBusyBox : UserControl
    {
        /// <summary>
        /// Registered without metadata, so the default is null until a value is set or bound.
        /// </summary>
        public static readonly DependencyProperty BusyBoxContentProperty = DependencyProperty.Register("BusyBoxContent", typeof(object), typeof(MainWindowBusyBox));
        /// <summary>
        /// With no metadata the default is false, so the control starts in the not-busy state.
        /// </summary>
        public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register("IsBusy", typeof(bool), typeof(MainWindowBusyBox));
        public static readonly DependencyProperty BusyMessageProperty = DependencyProperty.Register("BusyMessage", typeof(string), typeof(MainWindowBusyBox));
        /// <summary>
        /// The field name differs from the registered name "IsCancelButtonVisible"; XAML bindings
        /// and styles refer to the registered name.
        /// </summary>
        public static readonly DependencyProperty IsCancelButtonVisibleDependencyProperty = DependencyProperty.Register("IsCancelButtonVisible", typeof(bool), typeof(MainWindowBusyBox));
        public static readonly DependencyProperty DoCancelCommandProperty = DependencyProperty.Register("DoCancelCommand", typeof(ICommand), typeof(MainWindowBusyBox));

        public object BusyBoxContent
        {
            get => this.GetValue(BusyBoxContentProperty);
            set => this.SetValue(BusyBoxContentProperty, value);
        }

        public bool IsBusy
        {
            get => (bool)this.GetValue(IsBusyProperty);
            set => this.SetValue(IsBusyProperty, value);
        }

        public string BusyMessage
        {
            get => (string)this.GetValue(BusyMessageProperty);
            set => this.SetValue(BusyMessageProperty, value);
        }

        /// <summary> Indicates whether cancel button should be visible or not. </summary>
        public bool IsCancelButtonVisible
        {
            get => (bool)this.GetValue(IsCancelButtonVisibleDependencyProperty);
            set => this.SetValue(IsCancelButtonVisibleDependencyProperty, value);
        }

		public ICommand DoCancelCommand
		{
			// The "as" cast returns null instead of throwing when nothing is set.
			get => this.GetValue(DoCancelCommandProperty) as ICommand;
			set => this.SetValue(DoCancelCommandProperty, value);
		}

        public MainWindowBusyBox()
        {
            this.InitializeComponent();
        }
    }
}
