/*
 * A one-way WPF value converter that returns the bound size less one, never below zero. For
 * example, 250 becomes 249, and 0.5 or 0 both become 0.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

namespace WinHost
{
    internal sealed class MaxSizeLimiter : IValueConverter
    {
        public object Convert(object value, Type typeTarget, object param, System.Globalization.CultureInfo ci)
        {
            double limitedValue;

            // The unboxing cast throws InvalidCastException unless the source value is a boxed
            // double.
            double limit = (double)value;

            // trim a bit so we don't wrap
            limitedValue = System.Math.Max(limit - 1, 0);

            return limitedValue;
        }

        public object ConvertBack(object value, Type typeTarget, object param, System.Globalization.CultureInfo ci)
        {
            // Binding back to the source is not supported.
            throw new NotSupportedException();
        }
    }
}
// END WinHost/MaxSizeLimiter.cs
