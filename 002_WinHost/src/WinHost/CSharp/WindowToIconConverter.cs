/*
 * Returns the Icon of a bound Window, or null for null or any non-Window value; converting back
 * throws.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;

namespace WinHost.CSharp
{
	/// <summary>
	/// This is used to look up the icon from a Window, used on modal Windows that lack an Owner.
	/// </summary>
	public class WindowToIconConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var window = value as Window;
			return (window != null) ? window.Icon : null;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
