/*
 * Supplies the back conversion of the ViewToRTB converter, which throws NotImplementedException,
 * so the converter works in one direction only.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace WinHost
{
    internal sealed partial class ViewToRTB : IValueConverter
    {
        public object ConvertBack(object value, Type targetType, object param, CultureInfo ci)
        {
            throw new NotImplementedException();
        }
    }
}
