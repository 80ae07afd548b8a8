/*
 * A one-way binding converter that returns the logical negation of a boolean source value and
 * rejects any target type other than bool. It can bind a property such as IsEnabled to the
 * opposite of a boolean source. Writing back from the target is not supported.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Globalization;

namespace WinHost.CSharp
{
    /// <summary>
    /// Converts a boolean value to its opposite/reversed value, for Binding purposes.
    /// This can be used, say, so that a UIElement's "IsEnabled" property is
    /// bound to be true when "SomeProperty" is False.
    /// </summary>
    /// <remarks>Reversing a 'false' returns 'true', while reversing 'true' returns 'false'.</remarks>
    [ValueConversion(typeof(bool), typeof(bool))]
    public class InvertedBoolConverter : System.Windows.Data.IValueConverter
    {
        #region Convert
        /// <summary>
        /// Converts a boolean value to its opposite/reversed value, for Binding purposes.
        /// </summary>
        /// <param name="value">The input.</param>
        /// <param name="targetType">Must be a boolean.</param>
        /// <param name="parameter">This argument is not used.</param>
        /// <param name="culture">This argument is not used.</param>
        /// <returns>A boolean that is opposite to the input.</returns>
        public object Convert(object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // The discards only show that culture and parameter play no part in the result.
            _ = culture;
            _ = parameter;

            // The type comparison is exact, so a nullable bool or object target also throws. The
            // later unboxing throws as well when the source value is null or not a bool.
            if (targetType != typeof(Boolean))
            {
                throw new InvalidOperationException("Target must be a boolean");
            }

            // Modify the if-statement bool constraint to some other type you wish to constrain on.
            return !((bool)value);
        }
        #endregion Convert

        #region ConvertBack
        /// <summary>
        /// Converts a boolean value to its opposite/reversed value, for Binding purposes.
        /// </summary>
        /// <param name="value">The input.</param>
        /// <param name="targetType">This argument is not used.</param>
        /// <param name="parameter">This argument is not used.</param>
        /// <param name="culture">This argument is not used.</param>
        /// <returns>A boolean that is opposite to the input.</returns>
        /// <remarks>This method is NOT implemented because this is a one-way converter
        /// (reversing a value back and forth makes no sense, since it's a one-way street).</remarks>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Throws on every call, so a binding using this converter must never write a value
            // back to its source.
            throw new NotSupportedException();
        }
        #endregion ConvertBack
    }
}
