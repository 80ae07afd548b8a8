/*
 * Holds the auto-hidden menu and tool bars of a view. Setting IsExpanded slides the content open
 * (ShowDuration) or shut (HideDuration), fading it as well when OpacityAnimation is set; while shut
 * the panel takes no height and lets the AutoHideStrip below it receive the mouse.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace WinHost.CSharp
{
	public class MenuAnimator : Panel, IDisposable
	{
		public static readonly DependencyProperty IsExpandedProperty =
			DependencyProperty.Register(nameof(IsExpanded), typeof(bool), typeof(MenuAnimator),
				new FrameworkPropertyMetadata(true, (d, e) => ((MenuAnimator)d).Animate((bool)e.NewValue)));

		/// <summary>Share of the content height shown, 0 (shut) to 1 (open); the animated value.</summary>
		private static readonly DependencyProperty RevealProperty =
			DependencyProperty.Register("Reveal", typeof(double), typeof(MenuAnimator),
				new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsMeasure, OnRevealChanged));

		public bool IsExpanded
		{
			get { return (bool)GetValue(IsExpandedProperty); }
			set { SetValue(IsExpandedProperty, value); }
		}

		public Duration ShowDuration { get; set; } = new Duration(TimeSpan.FromMilliseconds(150));

		public Duration HideDuration { get; set; } = new Duration(TimeSpan.FromMilliseconds(150));

		public bool OpacityAnimation { get; set; }

		public MenuAutoHideStrip AutoHideStrip { get; set; }

		/// <summary>The running open or shut animation; null when idle.</summary>
		public AnimationClock CurrentAnimation { get; private set; }

		private double Reveal => (double)GetValue(RevealProperty);

		private void Animate(bool expand)
		{
			var animation = new DoubleAnimation(expand ? 1.0 : 0.0, expand ? ShowDuration : HideDuration);
			var clock = animation.CreateClock();
			clock.Completed += (sender, args) =>
			{
				if (CurrentAnimation == clock)
				{
					CurrentAnimation = null;
				}
			};
			CurrentAnimation = clock;
			if (expand)
			{
				Visibility = Visibility.Visible;
			}
			ApplyAnimationClock(RevealProperty, clock);
		}

		private static void OnRevealChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var animator = (MenuAnimator)d;
			var reveal = (double)e.NewValue;
			if (animator.OpacityAnimation)
			{
				animator.Opacity = reveal;
			}
			// Fully shut, the panel leaves the strip under it free for the mouse.
			animator.Visibility = reveal <= 0.0 ? Visibility.Collapsed : Visibility.Visible;
		}

		/// <summary>
		/// Shuts the panel once the mouse is over neither it nor its AutoHideStrip, unless the keyboard
		/// focus is within it (a menu opened from the keyboard shuts when the focus leaves).
		/// </summary>
		internal void CollapseOnMouseLeave()
		{
			if (!IsMouseOver && !IsKeyboardFocusWithin && (AutoHideStrip == null || !AutoHideStrip.IsMouseOver))
			{
				IsExpanded = false;
			}
		}

		protected override void OnMouseLeave(MouseEventArgs e)
		{
			CollapseOnMouseLeave();
			base.OnMouseLeave(e);
		}

		protected override Size MeasureOverride(Size availableSize)
		{
			var desired = new Size();
			foreach (UIElement child in InternalChildren)
			{
				child.Measure(new Size(availableSize.Width, double.PositiveInfinity));
				desired.Width = Math.Max(desired.Width, child.DesiredSize.Width);
				desired.Height += child.DesiredSize.Height;
			}
			desired.Height *= Reveal;
			return desired;
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			double full = 0;
			foreach (UIElement child in InternalChildren)
			{
				full += child.DesiredSize.Height;
			}
			// The children keep their full heights and slide up by the hidden share.
			double top = -full * (1.0 - Reveal);
			foreach (UIElement child in InternalChildren)
			{
				child.Arrange(new Rect(0, top, finalSize.Width, child.DesiredSize.Height));
				top += child.DesiredSize.Height;
			}
			return finalSize;
		}

		protected override Geometry GetLayoutClip(Size layoutSlotSize)
		{
			return new RectangleGeometry(new Rect(RenderSize));
		}

		public void Dispose()
		{
			if (CurrentAnimation != null)
			{
				CurrentAnimation.Controller?.Stop();
				CurrentAnimation = null;
			}
			ApplyAnimationClock(RevealProperty, null);
			AutoHideStrip = null;
			GC.SuppressFinalize(this);
		}
	}
}
