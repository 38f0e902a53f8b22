/*
 * Declares native Win32 imports: a Rect struct for the window edges that GetWindowRect fills in,
 * and GDI's DeleteObject for freeing GDI handles.
 */
using System;
using System.Runtime.InteropServices;

namespace VALVINEX.Common.UI.Feedback
{
	internal class User32
	{
		/// <summary>
		/// Sequential layout keeps the left, top, right, bottom order that native RECT expects.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct Rect
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		[DllImport( "user32.dll" )] public static extern IntPtr GetWindowRect( IntPtr hWnd, ref Rect rect );
		[DllImport( "gdi32.dll" )] public static extern bool DeleteObject( IntPtr hObject );
	}
}
