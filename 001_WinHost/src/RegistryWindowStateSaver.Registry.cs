using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows;
using Microsoft.Win32;

/// <summary>
/// Window positions saved under HKCU, one subkey per window key, with the time they were saved;
/// the cleanup drops those not saved for a year.
/// </summary>
internal sealed partial class RegistryWindowStateSaver
{
	private const string BaseKey = @"Software\ELRORIA\WindowPositions";
	private static readonly TimeSpan MaxAge = TimeSpan.FromDays(365);

	public unsafe void loadSavedWindowPosition(Window wnd, JString* key)
	{
		bool bSizeRestored;
		loadSavedWindowPosition(wnd, keyName(key), false, out bSizeRestored);
	}

	/// <summary>
	/// The form under a plain key, which the views use: true when a position was saved under the
	/// key; the size is restored too (bSizeRestored) when one was saved and bPositionOnly is false.
	/// </summary>
	internal static bool loadSavedWindowPosition(Window wnd, string key, bool bPositionOnly, out bool bSizeRestored)
	{
		bSizeRestored = false;
		using (RegistryKey k = Registry.CurrentUser.OpenSubKey(BaseKey + @"\" + key))
		{
			if (k == null)
				return false;
			wnd.Left = Convert.ToDouble(k.GetValue("Left", wnd.Left), CultureInfo.InvariantCulture);
			wnd.Top = Convert.ToDouble(k.GetValue("Top", wnd.Top), CultureInfo.InvariantCulture);
			if (!bPositionOnly && k.GetValue("Width") != null)
			{
				wnd.Width = Convert.ToDouble(k.GetValue("Width"), CultureInfo.InvariantCulture);
				wnd.Height = Convert.ToDouble(k.GetValue("Height"), CultureInfo.InvariantCulture);
				wnd.WindowState = (WindowState)Convert.ToInt32(k.GetValue("State", (int)WindowState.Normal));
				bSizeRestored = true;
			}
			return true;
		}
	}

	/// <summary>A view saves under its SavePositionKey when it has one, else under its window class.</summary>
	internal static string windowKey(string savePositionKey, string windowClassName)
	{
		return (String.IsNullOrEmpty(savePositionKey) ? windowClassName : savePositionKey).Replace('\\', '/');
	}

	public unsafe void saveWindowPosition(Window wnd, JString* key, [MarshalAs(UnmanagedType.U1)] bool bPositionOnly)
	{
		saveWindowPosition(wnd, keyName(key), bPositionOnly);
	}

	internal static void saveWindowPosition(Window wnd, string key, bool bPositionOnly)
	{
		using (RegistryKey k = Registry.CurrentUser.CreateSubKey(BaseKey + @"\" + key))
		{
			Rect bounds = wnd.WindowState == WindowState.Normal ? new Rect(wnd.Left, wnd.Top, wnd.Width, wnd.Height) : wnd.RestoreBounds;
			k.SetValue("Left", bounds.Left.ToString("R", CultureInfo.InvariantCulture));
			k.SetValue("Top", bounds.Top.ToString("R", CultureInfo.InvariantCulture));
			if (!bPositionOnly)
			{
				k.SetValue("Width", bounds.Width.ToString("R", CultureInfo.InvariantCulture));
				k.SetValue("Height", bounds.Height.ToString("R", CultureInfo.InvariantCulture));
				k.SetValue("State", (int)(wnd.WindowState == WindowState.Minimized ? WindowState.Normal : wnd.WindowState));
			}
			k.SetValue("Saved", DateTime.UtcNow.Ticks, RegistryValueKind.QWord);
		}
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe bool hasSavedWindowPosition(JString* key)
	{
		using (RegistryKey k = Registry.CurrentUser.OpenSubKey(BaseKey + @"\" + keyName(key)))
			return k != null;
	}

	public unsafe void deleteSavedWindowPosition(JString* key)
	{
		Registry.CurrentUser.DeleteSubKeyTree(BaseKey + @"\" + keyName(key), false);
	}

	private void cleanupSavedWindowPositionsThread(object state)
	{
		using (RegistryKey positions = Registry.CurrentUser.OpenSubKey(BaseKey, true))
		{
			if (positions == null)
				return;
			foreach (string name in positions.GetSubKeyNames())
			{
				long saved;
				using (RegistryKey k = positions.OpenSubKey(name))
					saved = Convert.ToInt64(k?.GetValue("Saved", 0L) ?? 0L);
				if (DateTime.UtcNow.Ticks - saved > MaxAge.Ticks)
					positions.DeleteSubKeyTree(name, false);
			}
		}
	}

	private static unsafe string keyName(JString* key)
	{
		return (Marshal.PtrToStringUni((IntPtr)Module1.JStringChars(key)) ?? String.Empty).Replace('\\', '/');
	}
}
