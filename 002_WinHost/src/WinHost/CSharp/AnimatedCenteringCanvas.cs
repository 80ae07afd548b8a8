/*
 * Centers every child at its natural size and passes each target rectangle to the animating base
 * class through SetElementLocation. An attached StartingRect property lets a caller choose where
 * an element's animation starts instead of the base starting rectangle.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WinHost.CSharp
{
	public class AnimatedCenteringCanvas : AnimatingPanelBase
	{
		public static readonly DependencyProperty StartingRectProperty =
			DependencyProperty.RegisterAttached("StartingRect", typeof(Rect),
			typeof(AnimatedCenteringCanvas),
			new FrameworkPropertyMetadata(Rect.Empty));

		public static Rect GetStartingRect(DependencyObject element)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			return (Rect)element.GetValue(StartingRectProperty);
		}

		public static void SetStartingRect(DependencyObject element, Rect value)
		{
			if (element == null)
				throw new ArgumentNullException("element");

			element.SetValue(StartingRectProperty, value);
		}

		protected override Rect GetInitialRect(Size panelSize,
			Rect elementRect, UIElement element)
		{
			var startingRect = GetStartingRect(element);
			// The base starting rectangle is used only when the stored value is Rect.Empty; any
			// other stored rectangle, including a zero one, is used as given.
			return startingRect.IsEmpty ? base.GetInitialRect(
				panelSize, elementRect, element) : startingRect;
		}

		public void ResetStartingRect(UIElement element, Rect startingRect)
		{
			// The base state for the element is cleared before the new start is stored, and
			// InvalidateArrange queues a pass that runs ArrangeOverride again.
			ClearElementState(element);
			SetStartingRect(element, startingRect);
			InvalidateArrange();
		}

		protected override Size MeasureOverride(Size availableSize)
		{
			var infiniteSize = new Size(double.PositiveInfinity,
				double.PositiveInfinity);

			foreach (UIElement child in Children)
			{
				// An infinite size lets each child report its full natural size, which
				// ArrangeOverride then uses unchanged.
				child.Measure(infiniteSize);
			}

			// Returns a zero size, so the panel asks its parent for no space and works with
			// whatever size it is given.
			return new Size();
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			foreach (UIElement child in Children)
			{
				// Example: a 100-wide child in a 300-wide panel starts at x = 100. A child wider
				// than the panel is pinned at 0 and runs past the right or bottom edge.
				var childLeft = Math.Max(0, (finalSize.Width - child.DesiredSize.Width) / 2.0);
				var childTop = Math.Max(0, (finalSize.Height - child.DesiredSize.Height) / 2.0);
				var childWidth = child.DesiredSize.Width;
				var childHeight = child.DesiredSize.Height;

				SetElementLocation(child, new Rect(childLeft, childTop,
					childWidth, childHeight));
			}

			return finalSize;
		}
	}
}
