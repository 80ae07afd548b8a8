/*
 * Menu entry for one open View in a window list. The constructor builds a header with a numbered
 * access key, sets the window's icon (frozen when possible) and a theme style, checks the entry
 * for the active window, uses medium weight for the current data table view, and then hooks Click.
 * A click makes the window visible, restores it from minimized and activates it through WindowMgr.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media.Imaging;

namespace WinHost
{
	internal sealed class WindowListMenuItem: WinHost.CSharp.ELRORIAMenuItemBase, System.IDisposable
	{
		private View m_View;

		protected void onWindowListItemClicked(object sender, RoutedEventArgs e)
		{
			// The window comes from the clicked item passed as sender, not from this instance.
			View wnd = ((WindowListMenuItem)sender).Window;

			if (wnd.Visibility != Visibility.Visible)
			{
				wnd.MakeVisible_AllowMaximized();
			}

			// A minimized window is restored to normal before activation, so it actually appears.
			if (wnd.WindowState == WindowState.Minimized)
			{
				wnd.WindowState = WindowState.Normal;
			}

			WindowMgr.Instance.activateSafely(wnd);
			
			// Marking the event handled stops the routed Click from travelling further.
			e.Handled = true;

			System.GC.KeepAlive(this);
		}
	
	  	public WindowListMenuItem(View wnd, int index)
		{
			m_View = wnd;

			String	strTitle = null;

			if (wnd != null)
			{
				strTitle = wnd.Title;
			}
			
			// Worked examples: index 0 gives "_1 Title" and index 8 gives "_9 Title"; index 9
			// gives "1_0 Title" with access key 0; index 10 and above show the bare title with no
			// access key.
			if (index < 9)
			{
				this.Header = 
					String.Concat(
						String.Concat(String.Concat("_" , (index+1).ToString()) , " "), strTitle);
			}
			else if (index == 9)
			{
				this.Header = String.Concat("1_0 " , strTitle);
			}
			else
			{
				this.Header = strTitle;
			}

			System.Windows.Controls.Image	imgIcon = new System.Windows.Controls.Image();	
			BitmapSource	bitmapIcon = (BitmapSource)wnd.Icon;

			// WPF05-1337 For the case of freezing UI main thread because of Deadlock AssertionFailedException, 
			// Additional information: Attempt to lock a WritePtrLock after one or more locks have been acquired on the same thread. This is an indication of a potential deadlock situation, which should be avoided.
			if (bitmapIcon != null && bitmapIcon.CanFreeze)
			{
				bitmapIcon.Freeze();
			}

            imgIcon.Source = bitmapIcon;
			this.Icon = imgIcon;

			this.IsCheckable = true;
			this.OverridesDefaultStyle = false;
			this.Style = WpfApp.Instance.findStyle(WinHost.CSharp.ThemeResKeys.ELRORIAWindowMenuStyle);

			// The check mark shows which listed window is currently active.
			if (WindowMgr.Instance.isActiveWindow(m_View))
			{
				this.IsChecked = true;
			}

			if (wnd.IsCurrentDataTableView)
			{
				this.FontWeight = FontWeights.Medium;
			}

			this.Click += new RoutedEventHandler(onWindowListItemClicked);
		}

		private void releaseResources()
		{
		}

		public View Window
		{
			get
			{
				return m_View;
			}
		}

		protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				releaseResources();
			}
		}

		public sealed override void Dispose()
		{
			Dispose(true);

			System.GC.SuppressFinalize(this);
			System.GC.KeepAlive(this);
		}
	}
}
