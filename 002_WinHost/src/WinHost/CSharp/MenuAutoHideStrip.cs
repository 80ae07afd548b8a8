using System;
using System.Configuration;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace WinHost.CSharp 
{
	/// <summary>
	/// This control tracks mouseevents over the keyboard accelerator bar and causes it
	/// to expand if the user hovers over it.
	/// </summary>
	public sealed class MenuAutoHideStrip : UserControl, IDisposable
	{
		//explicit static constructor to tell C# compiler
		//not to mark type as beforefieldinit
		static MenuAutoHideStrip() 
		{
			// Field initializers run before this body, so both defaults are already set here and
			// any configuration error falls back to them.
			try 
			{
				string	strValue;
				strValue = ConfigurationManager.AppSettings["AutoHideMenuHoverShortDelay"];
				// A failed TryParse writes 0 into the field, so the default has to overwrite it; a
				// parsed value is in milliseconds, e.g. "750" gives a 750 ms hover timer.
				if ( strValue == null || ! double.TryParse(strValue, out AutoHideMenuHoverShortDelay) )
				{
					AutoHideMenuHoverShortDelay = DefaultAutoHideHoverShortDelay;
				}
				strValue = ConfigurationManager.AppSettings["AutoHideMenuHoverLongDelay"];
				if ( (strValue == null) || !Double.TryParse(strValue, out AutoHideMenuHoverLongDelay))
				{
					AutoHideMenuHoverLongDelay = DefaultAutoHideHoverLongDelay;
				}
			} 
			catch (ConfigurationErrorsException) 
			{
				AutoHideMenuHoverShortDelay = DefaultAutoHideHoverShortDelay;
				AutoHideMenuHoverLongDelay = DefaultAutoHideHoverLongDelay;
			}
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public MenuAutoHideStrip()
		{
			m_rootGrid = new Grid();
			m_dotsButton = new Button();
			m_rootGrid.Children.Add(m_dotsButton);
			Content = m_rootGrid;
		}

		/// <summary>
		/// When the visual parent changes, update our style resources
		/// </summary>
		/// <param name="oldParent">The parent before the change</param>
		protected override void OnVisualParentChanged(DependencyObject oldParent)
		{
			// Styles are looked up by resource key only once the strip is in a tree, so the keys
			// resolve against the parent's resources.
			m_rootGrid.SetResourceReference(StyleProperty, "AutoHideStripHover");
			m_dotsButton.SetResourceReference(StyleProperty, "AutoHideEllipsisButton");
			base.OnVisualParentChanged(oldParent);
		}

		/// <summary>
		///  This method is overriden to report the correct size, as opposed
		///  to the impossible situation where the control changes 
		///  size in response to being asked how big it should be. 
		/// </summary>
		/// <param name="constraint"> The width and height constraint </param>
		protected override Size MeasureOverride(Size constraint)
		{
			Size sizeBase = base.MeasureOverride( constraint );
			// Reporting zero width keeps the strip from claiming width from its container, e.g.
			// content measuring 200x30 reports 0x30.
			return new Size( 0, sizeBase.Height );
		}

		/// <summary>
		///  This method is overridden to arrange the control. 
		/// </summary>
		/// <param name="arrangeBounds"> The width and height of the area used to arrange the control </param>
		protected override Size ArrangeOverride(Size arrangeBounds)
		{
			// The grid still gets the full width the container arranges, not the zero desired
			// width.
			m_rootGrid.Arrange(new Rect(0, 0, arrangeBounds.Width, arrangeBounds.Height));
			return base.ArrangeOverride( arrangeBounds );
		}

		/// <summary>
		///  Holds onto the animator for the autohide control
		/// </summary>
		public MenuAnimator MenuAnimator
		{
			get { return m_menuAnimator;}
			set { m_menuAnimator = value;}
		}

		/// <summary>
		/// Causes the menu to expand if the user hovers over it
		/// </summary>
		public void ExpandOnHover()
		{
			// Throws if no animator has been assigned.
			m_menuAnimator.IsExpanded = true;
		}

		private void KillHoverTimer()
		{
			// Kill the mouse over timer.
			if (mouseTimer != null)
			{
				mouseTimer.Stop();
			}
			// Nulling the field after Stop is what the Enabled checks in the mouse handlers rely
			// on to see that no hover is pending.
			mouseTimer = null;
		}

		/// <summary>
		/// Overriden
		/// </summary>
		/// <param name="e">Event args</param>
		protected override void OnMouseDown(MouseButtonEventArgs e)
		{
			//kill the hover timer if it exists
			if ((mouseTimer != null) && mouseTimer.Enabled)
			{
				KillHoverTimer();
			}
			m_menuAnimator.IsExpanded=true;
			base.OnMouseDown(e);
		}

		/// <summary>
		/// Overriden
		/// </summary>
		/// <param name="e">Event args</param>
		protected override void OnMouseEnter(MouseEventArgs e)
		{
			if ( e == null ) { throw new ArgumentNullException("e"); }
			//On asynch loading, this fires even before the main window is showing; we don't want this
			//to do anything in that case:
			if ( ! Window.GetWindow(this).IsActive ) { return; }
			// A hover timer is started only while the menu is collapsed and not animating;
			// otherwise entering does nothing.
			if ( (m_menuAnimator.CurrentAnimation == null) && ! m_menuAnimator.IsExpanded )
			{
				mouseTimer = new System.Timers.Timer();
				System.Timers.Timer timer = mouseTimer;
				// Elapsed runs on a thread-pool thread, so the expansion is sent to the UI thread
				// through the Dispatcher.
				mouseTimer.Elapsed += (sender, args) => 
				{ 
					Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
					{
						if (mouseTimer != timer) { return; }
						KillHoverTimer(); 
						ExpandOnHover();
					}));
				};

				// Entering within the left 50 pixels waits the long delay (1000 ms by default),
				// anywhere else the short one (500 ms).
				if (e.GetPosition(this).X <= LongDelayLeftMarginWidth) 
				{
					mouseTimer.Interval = AutoHideMenuHoverLongDelay;
				}
				else 
				{
					mouseTimer.Interval = AutoHideMenuHoverShortDelay;
				}				
				mouseTimer.Start();
			}
			base.OnMouseEnter(e);
		}

		/// <summary>
		/// Overrid
		/// </summary>
		/// <param name="e">Event args</param>
		protected override void OnMouseLeave(MouseEventArgs e)
		{
			if ((mouseTimer != null) && mouseTimer.Enabled)
			{
				KillHoverTimer();
			}
			m_menuAnimator.CollapseOnMouseLeave();
			base.OnMouseLeave(e);
		}

		/// <summary>
		/// Dispose interface
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}

		private void Dispose (bool disposing)
		{
			// Only the first call does any work; later calls do nothing.
			if (!disposed)
			{
				if (disposing)
				{
					// Dispose of owned objects:
                	// Indicate object has been disposed:
					disposed = true;
					//a bug in WPF (or .NET) and how event handling and "this" work 
					//would cause the timer to get called later on an object that had already
					//been disposed if this mouseTimer.Dispose() command was not present and executed.
					if( mouseTimer != null )
					{
						mouseTimer.Dispose();
					}

					if( m_menuAnimator != null )
					{
						// The strip disposes the animator it was given, so the animator must not
						// be used after the strip is disposed.
						m_menuAnimator.Dispose();
					}
				}
			}
		}

		#region private members
		// Tells us if we've already been disposed and don't need to do it again.
		private bool disposed = false;

		private System.Timers.Timer mouseTimer;
		private readonly Grid					m_rootGrid;
		private readonly Button					m_dotsButton;
		private MenuAnimator m_menuAnimator;

		/// <summary>
		/// the default autohide timeout for hovers, 500 msec
		/// </summary>
		internal static double DefaultAutoHideHoverShortDelay = 500;

		/// <summary>
		/// the default autohide timout for long hovers, 1000 msec
		/// </summary>
		internal static double DefaultAutoHideHoverLongDelay = 1000;
		/// <summary>
		/// the configured autohide timout for hovers, 500 msec
		/// </summary>
		internal static double AutoHideMenuHoverShortDelay;

		/// <summary>
		/// the configured autohide timout for long hovers, 1000 msec
		/// </summary>
		internal static double AutoHideMenuHoverLongDelay;

		/// <summary>
		/// we should only use the longer timeout if the user is within 50 pixels of the left of the menu bar
		/// </summary>
		internal static double LongDelayLeftMarginWidth = 50;

		#endregion

	}
}
