/*
 * Defines an attached Scale property. When its value changes to something strictly between 1 and
 * 1.6, it scales the element with a LayoutTransform and multiplies the nearest ancestor Window's
 * minimum size by the same factor. Other values, including the 1.0 default, change nothing.
 */
using System.Windows;
using System.Windows.Media;

namespace VALVINEX.Common.UI.Helpers
{
	public class UIScale
	{
		public static readonly DependencyProperty ScaleProperty =
			 DependencyProperty.RegisterAttached( "Scale", typeof( double ), typeof( UIScale ),
				  new UIPropertyMetadata( 1.0, ( o, e ) => {
					  if ( o is FrameworkElement element && e.NewValue is double scale )
					  {
						// Example: at 1.25, a MinWidth of 400 becomes 500.
						if (scale > 1 && scale < 1.6)
						{
							element.LayoutTransform = new ScaleTransform(scale, scale);
							var window = GetAncestor<Window>(element);
							if (window != null)
							{
								window.MinHeight *= scale;
								window.MinWidth *= scale;
							}
						}
					  }
				  } ) );

		/// <summary>
		/// The walk starts at the parent, so the element itself is never returned. It gives null if
		/// no ancestor of type T exists.
		/// </summary>
		private static T GetAncestor<T>(DependencyObject reference) where T : DependencyObject
		{
			DependencyObject parent = VisualTreeHelper.GetParent(reference);
			while (parent != null && !(parent is T)) {
				parent = VisualTreeHelper.GetParent(parent);
			}

			if (parent != null)
				return (T)parent;
			return null;
		}

		public static double GetScale( DependencyObject obj ) => (double)obj.GetValue( ScaleProperty );
		public static void SetScale( DependencyObject obj, double value ) => obj.SetValue( ScaleProperty, value );
	}
}
