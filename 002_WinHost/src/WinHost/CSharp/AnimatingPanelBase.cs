/*
 * Base of panels whose children glide to the places the layout gives them: a derived panel's
 * ArrangeOverride calls SetElementLocation with each child's target rectangle, and every frame
 * moves each child a share of the way from where it is towards its target. A child seen for the
 * first time starts from GetInitialRect.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WinHost.CSharp
{
	public abstract class AnimatingPanelBase : Panel
	{
		/// <summary>Share of the remaining distance covered per second-scaled step.</summary>
		private const double Attraction = 12.0;
		private const double Snap = 0.5;

		private sealed class ElementState
		{
			public Rect Current;
			public Rect Target;
		}

		private readonly Dictionary<UIElement, ElementState> states = new Dictionary<UIElement, ElementState>();
		private TimeSpan lastFrame = TimeSpan.Zero;
		private bool rendering;

		/// <summary>Where a new child starts: by default a point at the centre of its target.</summary>
		protected virtual Rect GetInitialRect(Size panelSize, Rect elementRect, UIElement element)
		{
			return new Rect(elementRect.X + elementRect.Width / 2, elementRect.Y + elementRect.Height / 2, 0, 0);
		}

		/// <summary>Forgets where a child is, so its next location starts from GetInitialRect again.</summary>
		protected void ClearElementState(UIElement element)
		{
			states.Remove(element);
		}

		/// <summary>Gives a child its target rectangle and arranges it where it is now.</summary>
		protected void SetElementLocation(UIElement element, Rect targetRect)
		{
			ElementState state;
			if (!states.TryGetValue(element, out state))
			{
				state = new ElementState { Current = GetInitialRect(RenderSize, targetRect, element) };
				states[element] = state;
			}
			state.Target = targetRect;
			element.Arrange(state.Current);
			if (state.Current != targetRect && !rendering)
			{
				rendering = true;
				lastFrame = TimeSpan.Zero;
				CompositionTarget.Rendering += OnRendering;
			}
		}

		private void OnRendering(object sender, EventArgs e)
		{
			var now = ((RenderingEventArgs)e).RenderingTime;
			double seconds = lastFrame == TimeSpan.Zero ? 1.0 / 60 : (now - lastFrame).TotalSeconds;
			lastFrame = now;
			double share = Math.Min(1.0, Attraction * seconds);

			bool moving = false;
			foreach (var pair in states)
			{
				var state = pair.Value;
				if (state.Current == state.Target)
				{
					continue;
				}
				state.Current = Step(state.Current, state.Target, share);
				pair.Key.Arrange(state.Current);
				moving |= state.Current != state.Target;
			}
			if (!moving)
			{
				CompositionTarget.Rendering -= OnRendering;
				rendering = false;
			}
		}

		private static Rect Step(Rect from, Rect to, double share)
		{
			double x = Approach(from.X, to.X, share);
			double y = Approach(from.Y, to.Y, share);
			double w = Approach(from.Width, to.Width, share);
			double h = Approach(from.Height, to.Height, share);
			return new Rect(x, y, w, h);
		}

		private static double Approach(double from, double to, double share)
		{
			double next = from + (to - from) * share;
			return Math.Abs(to - next) < Snap ? to : next;
		}

		protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
		{
			var removed = visualRemoved as UIElement;
			if (removed != null)
			{
				states.Remove(removed);
			}
			base.OnVisualChildrenChanged(visualAdded, visualRemoved);
		}
	}
}
