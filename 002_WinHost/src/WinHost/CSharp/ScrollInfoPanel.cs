/*
 * A panel that scrolls its own content inside a ScrollViewer (CanContentScroll): every child is
 * laid out at its full desired size from the top left, the extent is the largest of them, and the
 * scroll offsets move the children instead of the viewer moving the panel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace WinHost.CSharp
{
	public class ScrollInfoPanel : Panel, IScrollInfo
	{
		/// <summary>
		/// Distance that each of the Line* methods moves the offset; the wheel methods move three
		/// times as far.
		/// </summary>
		private const double LineSize = 16;
		private const double WheelSize = 48;

		/// <summary>
		/// The layout passes and the Set*Offset methods share these three values, and offset is
		/// kept between 0 and extent minus viewport on each axis.
		/// </summary>
		private Size extent;
		private Size viewport;
		private Point offset;

		public bool CanVerticallyScroll { get; set; }
		public bool CanHorizontallyScroll { get; set; }
		public double ExtentWidth => extent.Width;
		public double ExtentHeight => extent.Height;
		public double ViewportWidth => viewport.Width;
		public double ViewportHeight => viewport.Height;
		public double HorizontalOffset => offset.X;
		public double VerticalOffset => offset.Y;
		public ScrollViewer ScrollOwner { get; set; }

		protected override Size MeasureOverride(Size availableSize)
		{
			var largest = new Size();
			foreach (UIElement child in InternalChildren)
			{
				// An infinite size lets each child report its full size, and the extent becomes
				// the largest width and height among them. For example, children of 300x100 and
				// 200x400 give an extent of 300x400.
				child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
				largest.Width = Math.Max(largest.Width, child.DesiredSize.Width);
				largest.Height = Math.Max(largest.Height, child.DesiredSize.Height);
			}
			UpdateScrollInfo(largest, availableSize);
			// Unbounded space yields the extent as the desired size; otherwise the panel claims
			// all the space it was offered.
			return new Size(double.IsInfinity(availableSize.Width) ? largest.Width : availableSize.Width,
				double.IsInfinity(availableSize.Height) ? largest.Height : availableSize.Height);
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			// The extent from measure is reused with the final size as viewport, so the offset is
			// clamped again if the panel got a different size than it was measured for.
			UpdateScrollInfo(extent, finalSize);
			foreach (UIElement child in InternalChildren)
			{
				// Every child starts at the negated offset. With an offset of (0, 120), a child's
				// top sits at -120, so its content 120 units down is at the panel's top edge.
				child.Arrange(new Rect(new Point(-offset.X, -offset.Y), child.DesiredSize));
			}
			return finalSize;
		}

		protected override Geometry GetLayoutClip(Size layoutSlotSize)
		{
			// Clipping to the render size keeps children that are shifted past the edges from
			// drawing outside the panel.
			return new RectangleGeometry(new Rect(RenderSize));
		}

		private void UpdateScrollInfo(Size newExtent, Size newViewport)
		{
			// An infinite viewport takes the extent's size, so the offset limit on that axis
			// becomes 0.
			if (double.IsInfinity(newViewport.Width)) newViewport.Width = newExtent.Width;
			if (double.IsInfinity(newViewport.Height)) newViewport.Height = newExtent.Height;
			// The change test runs before the fields are overwritten, because afterwards it would
			// always be false.
			bool changed = newExtent != extent || newViewport != viewport;
			extent = newExtent;
			viewport = newViewport;
			offset.X = Clamp(offset.X, extent.Width - viewport.Width);
			offset.Y = Clamp(offset.Y, extent.Height - viewport.Height);
			if (changed)
			{
				ScrollOwner?.InvalidateScrollInfo();
			}
		}

		private static double Clamp(double value, double max)
		{
			// The inner Math.Max turns a negative limit into 0, which happens when the content is
			// smaller than the viewport. For example, extent 300, viewport 500 and value 40 give
			// 0.
			return Math.Max(0, Math.Min(value, Math.Max(0, max)));
		}

		public void SetHorizontalOffset(double value)
		{
			value = Clamp(value, extent.Width - viewport.Width);
			// An offset that DoubleUtil.AreClose finds close to the current one is ignored, so
			// repeated calls at a limit cause no new arrange or owner update.
			if (!DoubleUtil.AreClose(value, offset.X))
			{
				offset.X = value;
				InvalidateArrange();
				ScrollOwner?.InvalidateScrollInfo();
			}
		}

		public void SetVerticalOffset(double value)
		{
			value = Clamp(value, extent.Height - viewport.Height);
			if (!DoubleUtil.AreClose(value, offset.Y))
			{
				offset.Y = value;
				InvalidateArrange();
				ScrollOwner?.InvalidateScrollInfo();
			}
		}

		public void LineUp() => SetVerticalOffset(offset.Y - LineSize);
		public void LineDown() => SetVerticalOffset(offset.Y + LineSize);
		public void LineLeft() => SetHorizontalOffset(offset.X - LineSize);
		public void LineRight() => SetHorizontalOffset(offset.X + LineSize);
		/// <summary>
		/// Page moves go by one viewport, the visible height or width.
		/// </summary>
		public void PageUp() => SetVerticalOffset(offset.Y - viewport.Height);
		public void PageDown() => SetVerticalOffset(offset.Y + viewport.Height);
		public void PageLeft() => SetHorizontalOffset(offset.X - viewport.Width);
		public void PageRight() => SetHorizontalOffset(offset.X + viewport.Width);
		public void MouseWheelUp() => SetVerticalOffset(offset.Y - WheelSize);
		public void MouseWheelDown() => SetVerticalOffset(offset.Y + WheelSize);
		public void MouseWheelLeft() => SetHorizontalOffset(offset.X - WheelSize);
		public void MouseWheelRight() => SetHorizontalOffset(offset.X + WheelSize);

		/// <summary>Scrolls just far enough that the visual's bounds are in view.</summary>
		public Rect MakeVisible(Visual visual, Rect rectangle)
		{
			// Rect.Empty is returned and nothing scrolls when there is no area, no visual, or a
			// visual outside this panel.
			if (rectangle.IsEmpty || visual == null || !IsAncestorOf(visual))
			{
				return Rect.Empty;
			}
			// In panel coordinates, the visible area spans 0 to the viewport size, because the
			// children are already shifted by the offset.
			var bounds = visual.TransformToAncestor(this).TransformBounds(rectangle);
			double oldX = offset.X, oldY = offset.Y;
			double x = oldX, y = oldY;
			// Content left of the view scrolls back by the overhang. Content past the right edge
			// scrolls by the smaller of its left edge and its overhang, so content wider than the
			// view is aligned at its left edge.
			if (bounds.Left < 0) x += bounds.Left;
			else if (bounds.Right > viewport.Width) x += Math.Min(bounds.Left, bounds.Right - viewport.Width);
			// With a viewport height of 200, bounds from 150 to 260 move y by min(150, 60) = 60.
			// Bounds from 50 to 400 move y by 50, which puts their top at the top of the view.
			if (bounds.Top < 0) y += bounds.Top;
			else if (bounds.Bottom > viewport.Height) y += Math.Min(bounds.Top, bounds.Bottom - viewport.Height);
			SetHorizontalOffset(x);
			SetVerticalOffset(y);
			// The setters may clamp x and y, so the bounds shift by the offset change actually
			// applied, giving where the visual now sits.
			bounds.Offset(oldX - offset.X, oldY - offset.Y);
			return bounds;
		}
	}
}
