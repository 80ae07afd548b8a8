/*
 * Hit-tests pixel by pixel: a point counts only where the fourth byte of the pixel under it is
 * 255, reported for ClickThruVisual or else the image; other points return null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace WinHost;

public class ClickThruImage : Image
{
	private Visual m_clickThruVisual;

	/// <summary>
	/// One buffer shared by every instance; each hit test overwrites it.
	/// </summary>
	protected static byte[] pixels = new byte[4];

	public Visual ClickThruVisual
	{
		get {return this.m_clickThruVisual;
		}
		set {this.m_clickThruVisual = value;
		}
	}

	protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
	{
		if (hitTestParameters != null && Source is BitmapSource bitmapSource)
		{
			int x, y;
			try
			{
				x = (int)hitTestParameters.HitPoint.X;
				y = (int)hitTestParameters.HitPoint.Y;
				// An edge point, e.g. x = 200 on a 200-wide image, would read past the bitmap.
				if (ActualWidth > 0.0 && x == (int)ActualWidth)
				{
					x--;
				}
				if (ActualHeight > 0.0 && y == (int)ActualHeight)
				{
					y--;
				}
				// At 144 DPI, x = 10 becomes 15.
				if ((int)bitmapSource.DpiX != 96)
				{
					x = (int)(bitmapSource.DpiX / 96.0 * x);
				}
				if ((int)bitmapSource.DpiY != 96)
				{
					y = (int)(bitmapSource.DpiY / 96.0 * y);
				}
				bitmapSource.CopyPixels(new Int32Rect(x, y, 1, 1), pixels, 4, 0);
			}
			catch (Exception)
			{
				// Failed reads count as no hit.
				return null;
			}
			if (pixels[3] == byte.MaxValue)
			{
				var obj = new PointHitTestResult(ClickThruVisual ?? this, hitTestParameters.HitPoint);
				GC.KeepAlive(this);
				return obj;
			}
			GC.KeepAlive(this);
		}
		return null;
	}
}
