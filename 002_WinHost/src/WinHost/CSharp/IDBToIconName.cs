/*
 * Resolves image names for binding. Names that start with "IDB_" (case-sensitive) go through
 * MapIDBToResource.LookupIDB, other strings pass through unchanged, and null or non-string values
 * become an empty string.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace WinHost.CSharp
{
	/// <summary>
	/// This is used to lookup names of images.  If the values is an IDB it will convert it to
	/// the appropriate image, otherwise, it will simply be passed through.
	/// </summary>
	public class IDBToIconName : IValueConverter
	{
		#region IValueConverter Members
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var imageName = value as string;
			if (imageName == null)
			{
				return string.Empty;
			}
			if (imageName.StartsWith("IDB_", StringComparison.Ordinal))
			{
				return MapIDBToResource.LookupIDB(imageName);
			}
			return imageName;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Conversion is one-way; converting back throws.
			throw new NotSupportedException();
		}
		#endregion
	}
}
