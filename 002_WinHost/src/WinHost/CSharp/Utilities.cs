/*
 * Caches the horizontal screen DPI once, when the class is first used. It also offers a helper
 * that moves the mouse to the center of a window's default button when the Windows
 * snap-to-default-button setting is on. The cursor move is queued at input priority on the
 * window's dispatcher, so pending layout and render work runs first.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace WinHost.CSharp
{
	internal class Utilities
	{
		static Utilities()
		{
			CacheDPI();
		}

		private static void CacheDPI()
		{
			try
			{
				// A temporary Windows Forms button supplies a Graphics object for reading the DPI,
				// and both are disposed straight away.
				using (var someForm = new System.Windows.Forms.Button())
				{
					// Because we only have one display and graphics device, We can just
					// cache the DPI once and just use it throughout the application
					using (var graphics = someForm.CreateGraphics())
					{
						DPI_X = graphics.DpiX;
					}
				}
			}
			catch (System.TypeInitializationException)
			{
				// Force safest default if we can't find the DPI for some reason.

				DPI_X = 96.0;
			}
		}

		private Utilities()
		{
		}

		public static double DPI_X { get; private set; }

		public static void CheckSnapToDefaultButton(Window window, Button defaultButton)
		{
			if (window == null || defaultButton == null)
			{
				return;
			}

			window.Dispatcher.BeginInvoke(DispatcherPriority.Input, new System.Action(() =>
				{
					try
					{
						// Inactive windows are skipped, so the cursor never moves for a window in
						// the background.
						if (!window.IsActive)
						{
							return;
						}

						if (SystemParameters.SnapToDefaultButton)
						{
							Point location = defaultButton.PointToScreen(new Point(0.0, 0.0));
							// findY holds the X coordinate and findX the Y, and SetCursorPos
							// receives them in X, Y order. Example: a button at screen (400, 300),
							// sized 80 by 24, puts the cursor at (440, 312). The casts truncate
							// any fraction.
							double findY = location.X + defaultButton.ActualWidth / 2.0;
							double findX = location.Y + defaultButton.ActualHeight / 2.0;

							NativeMethods.SetCursorPos((int)findY, (int)findX);
						}
					}
					catch (System.InvalidOperationException)
					{
						// This exception is thrown when the control is in the result of being recreated.
						// Will ignore because it will be called again to show the control.
					}
				}));
		}
	}
}
