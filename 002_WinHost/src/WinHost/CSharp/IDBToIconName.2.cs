using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace WinHost.CSharp
{
    /// <summary>
    /// Converts a resource id that starts with "IDB_" to its resource name.
    /// Otherwise, returns the resource id unchanged.
    /// </summary>
    public class IDBToIconName : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string IDB = value as string;
            if (IDB == null)
            {
                // Null or non-string input gives an empty string, so the target never receives
                // null from this converter.
                return string.Empty;
            }

            // Ordinal match is case-sensitive, so a lower-case "idb_" id is returned unchanged.
            if (IDB.StartsWith("IDB_", StringComparison.Ordinal))
                return MapIDBToResource.LookupIDB(IDB);
            return IDB;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
