/*
 * Makes a frozen rounded-rectangle Geometry for a Border's Clip from width, height and corner
 * radius, or an empty geometry when the size is zero.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Globalization;

namespace WinHost.CSharp
{
	/// <summary>
	/// This converter accepts three inputs, width, height, and cornerradius, in that order.
	/// It produces a clipped Geometry object suitable for use with a Border element.
	/// A shortened form of the geometry is used so as to be as efficient
	/// as possible since this is done for each row in the DataGrid as a user scrolls.
	/// </summary>
	public class BorderClipConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values.Length == 3 && values[0] is double && values[1] is double && values[2] is CornerRadius)
			{
				var width = (double)values[0];
				var height = (double)values[1];

				// If either the width or height of the Border element is not valid (both are 0 at moment of input)
				// we need to return an empty geometry, otherwise we'll hit
				// WPF painting errors that will thrash the UI as it repeatedly tries to paint
				if (width < double.Epsilon
					|| height < double.Epsilon)
				{
					return Geometry.Empty;
				}

				// Otherwise we need to take in the various properties and return a suitable 
				// Geometry object to be bound to the Clip property
				var cornerRadius = (CornerRadius)values[2];
				// Only the TopLeft radius is used, for both the X and the Y radius, so all four
				// corners round equally. Width 100, height 40 and TopLeft 4 clip to a 100 by 40
				// rectangle with 4-unit corners.
				var result = new RectangleGeometry(new Rect(0, 0, width, height), cornerRadius.TopLeft, cornerRadius.TopLeft);
				// Freezing makes the geometry unchangeable and lets it be shared across threads.
				result.Freeze();
				return result;
			}
			// A wrong count or wrong types return UnsetValue, so the binding falls back to its
			// fallback value.
			return DependencyProperty.UnsetValue;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
