/*
 * Renders a bound Window into a bitmap that fits in a square of the size given as parameter
 * ("256", "48"), keeping the window's aspect ratio; null for anything but a laid-out Window.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace WinHost.CSharp
{
	public class WindowToRTBConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var window = value as Window;
			if (window == null)
			{
				return null;
			}
			var content = window.Content as Visual ?? window;
			var bounds = VisualTreeHelper.GetDescendantBounds(content);
			if (bounds.IsEmpty || DoubleUtil.AreClose(bounds.Width, 0) || DoubleUtil.AreClose(bounds.Height, 0))
			{
				return null;
			}

			double maxSize = double.Parse(parameter as string ?? "256", CultureInfo.InvariantCulture);
			double scale = Math.Min(1.0, maxSize / Math.Max(bounds.Width, bounds.Height));
			return Reveal.CaptureScreen(content, 96, new Size(bounds.Width * scale, bounds.Height * scale));
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
