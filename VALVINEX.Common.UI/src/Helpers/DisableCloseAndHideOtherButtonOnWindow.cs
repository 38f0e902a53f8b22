/*
 * A WPF behavior that changes a window's title-bar buttons once the window has loaded. OnAttached
 * and OnDetaching add and remove the Loaded handler. On load, the handler removes Close from the
 * system menu when DisableCloseButton is set. It always clears the minimize style bit and clears
 * the maximize bit when DisableMaximizeButton is set, then writes the style back.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Interactivity;

namespace VALVINEX.Common.UI.Helpers
{
	public class DisableCloseAndHideOtherButtonOnWindow : Behavior<Window>
	{
		/// <summary>
		/// Defaults to true, so attaching the behavior without setting this removes Close.
		/// </summary>
		public static readonly DependencyProperty DisableCloseButtonProperty = DependencyProperty.Register(
		 "DisableCloseButton", typeof(bool), typeof(DisableCloseAndHideOtherButtonOnWindow), new PropertyMetadata(true));

		public bool DisableCloseButton
		{
			get { return (bool)GetValue(DisableCloseButtonProperty); }
			set { SetValue(DisableCloseButtonProperty, value); }
		}

		public static readonly DependencyProperty DisableMaximizeButtonProperty = DependencyProperty.Register(
		 "DisableMaximizeButton", typeof(bool), typeof(DisableCloseAndHideOtherButtonOnWindow), new PropertyMetadata(true));

		public bool DisableMaximizeButton
		{
			get { return (bool)GetValue(DisableMaximizeButtonProperty); }
			set { SetValue(DisableMaximizeButtonProperty, value); }
		}

		protected override void OnAttached()
		{
			base.OnAttached();
			// The native handle only exists once the window has its source, so the work waits for
			// Loaded instead of running here.
			AssociatedObject.Loaded += OnLoaded;
		}

		protected override void OnDetaching()
		{
			// Unsubscribing keeps a detached behavior from changing the window if it loads later.
			AssociatedObject.Loaded -= OnLoaded;
			base.OnDetaching();
		}

		#region Internals 
		[System.Runtime.InteropServices.DllImport("user32.dll", SetLastError = true)]
		private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

		[System.Runtime.InteropServices.DllImport("user32.dll")]
		private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

		[System.Runtime.InteropServices.DllImport("user32.dll")]
		private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

		[System.Runtime.InteropServices.DllImport("user32.dll")]
		private static extern uint RemoveMenu(IntPtr hMenu, uint nPosition, uint wFlags);

		/// <summary>
		/// Win32 values for the style index, the style bits and the system-menu command IDs used
		/// below.
		/// </summary>
		const int GWL_STYLE = -16;
		const int WS_SYSMENU = 0x00080000;
		const int WS_MAXIMIZEBOX = 0x00010000; // Maximize button
		const int WS_MINIMIZEBOX = 0x00020000; // Minimize button
		const uint SC_MOVE = 0xF010;
		const uint MF_BYCOMMAND = 0x00000000;
		const uint SC_CLOSE = 0xF060;

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			IntPtr WindowHandle = new WindowInteropHelper(AssociatedObject).Handle;

			// Passing false returns the window's current system menu so it can be changed, rather
			// than resetting it.
			IntPtr WindowContextMenu = GetSystemMenu(WindowHandle, false);

			// Removing the SC_CLOSE command also disables the title-bar close button, not just the
			// menu entry.
			if (this.DisableCloseButton)
				RemoveMenu(WindowContextMenu, SC_CLOSE, MF_BYCOMMAND);

			int intCurrentStylesSet = 0;
			// Minimize is cleared on every load; no property controls it.
			intCurrentStylesSet = (GetWindowLong(WindowHandle, GWL_STYLE) & ~WS_MINIMIZEBOX);

			if (this.DisableMaximizeButton)
				intCurrentStylesSet = (intCurrentStylesSet & ~WS_MAXIMIZEBOX);

			// Example: a style of 0x00CF0000 becomes 0x00CD0000 after the minimize clear, then
			// 0x00CC0000 when maximize is also cleared.
			SetWindowLong(WindowHandle, GWL_STYLE, intCurrentStylesSet);
		}
		#endregion
	}
}
