/*
 * Renders a bound Window into a bitmap that fits in a square of the size given as parameter
 * ("256", "48"), keeping the window's aspect ratio; null for anything but a laid-out Window.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;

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
			int width = Math.Max(1, (int)(bounds.Width * scale));
			int height = Math.Max(1, (int)(bounds.Height * scale));

			// Painting through a VisualBrush draws the content at the origin, whatever its offset.
			var dv = new DrawingVisual();
			using (DrawingContext ctx = dv.RenderOpen())
			{
				ctx.DrawRectangle(new VisualBrush(content), null, new Rect(0, 0, width, height));
			}
			var rtb = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
			rtb.Render(dv);
			return rtb;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
