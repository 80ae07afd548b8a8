using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WinHost
{
    sealed partial class ViewToRTB
    {
        /// <summary>
        /// Renders the view (value) into a bitmap of the given size (param), keeping the view's
        /// aspect ratio. A view that has no size yet, or a value that is not a view, gives null.
        /// </summary>
        public object Convert(object value, Type targetType, object param, CultureInfo ci)
        {
            View view = value as View;
            if (view == null || !(param is Size))
                return null;
            Size size = (Size)param;
            FrameworkElement content = view.Content as FrameworkElement ?? view;
            double width = content.ActualWidth, height = content.ActualHeight;
            if (width <= 0 || height <= 0 || size.Width <= 0 || size.Height <= 0)
                return null;
            double scale = Math.Min(size.Width / width, size.Height / height);
            var visual = new DrawingVisual();
            using (DrawingContext dc = visual.RenderOpen())
            {
                dc.PushTransform(new ScaleTransform(scale, scale));
                dc.DrawRectangle(new VisualBrush(content), null, new Rect(0, 0, width, height));
            }
            var bitmap = new RenderTargetBitmap(Math.Max(1, (int)Math.Ceiling(width * scale)), Math.Max(1, (int)Math.Ceiling(height * scale)), 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            bitmap.Freeze();
            return bitmap;
        }
    }
}
