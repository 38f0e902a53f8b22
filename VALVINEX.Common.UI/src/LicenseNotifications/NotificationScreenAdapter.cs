/*
 * Static helpers that place a notification window relative to a window or a control, and convert
 * device pixels into WPF device-independent units. The two window methods read ActualWidth and
 * ActualHeight, so both windows must already have been laid out, or those sizes are still zero.
 */
using VALVINEX.Common.Logging;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace VALVINEX.Common.UI.LicenseNotifications
{
    public static class NotificationScreenAdapter
    {
        public static Point RealPixelsToWpf(Window w, Point p)
        {
            if (w == null)
            {
                // Returns (0,0) when there is no window, or when the window is not connected to a
                // presentation source.
                return default(Point);
            }

            var source = PresentationSource.FromVisual(w);

            if (source?.CompositionTarget != null)
            {
                return source.CompositionTarget.TransformFromDevice.Transform(p);
            }

            return default(Point);
        }

        public static void SetPositionWindowBottomCenter(Window sourceWindow, Window targetWindow)
        {
            // Puts the target's right and bottom edges 20 units inside the source's. For example,
            // source Left 100 and width 800 with a target 300 wide gives Left 100 + 480 = 580, so
            // the right edge sits at 880.
            targetWindow.Left = sourceWindow.Left + (sourceWindow.ActualWidth - targetWindow.ActualWidth - 20);
            targetWindow.Top = sourceWindow.Top + sourceWindow.ActualHeight - targetWindow.ActualHeight - 20;
        }

        public static void SetPositionWindowCenter(Window sourceWindow, Window targetWindow)
        {
            // Centres the target on the source: a source 800 wide and a target 300 wide give an
            // offset of 250.
            targetWindow.Left = sourceWindow.Left + ((sourceWindow.ActualWidth / 2) - (targetWindow.ActualWidth / 2));
            targetWindow.Top = sourceWindow.Top + (sourceWindow.ActualHeight / 2) - (targetWindow.ActualHeight / 2);
        }

        public static void GetPositionNearControl(UIElement sourceControl, Window targetWindow)
        {
            try
            {
                // A non-Control element, or one with no presentation source, throws. The catch
                // below logs it and leaves the window unmoved.
                var scontrol = (Control)sourceControl;

                // PointToScreen gives device pixels, and Left and Top take device-independent units.
                var p = PresentationSource.FromVisual(sourceControl).CompositionTarget.TransformFromDevice
                    .Transform(sourceControl.PointToScreen(new Point(0, 0)));


                // Puts the window's top-left corner 10 units past the control's bottom-right
                // corner.
                targetWindow.Left = p.X + scontrol.ActualWidth + 10;
                targetWindow.Top = p.Y + scontrol.ActualHeight + 10;
            }
            catch (Exception) { Logger.Log(LogLevel.ERROR, "Cast operation failed"); }
        }

    }

}
