/*
 * Two binding converters. One hides group headers for null values, empty groups or groups named
 * true. The other returns the largest width it has seen so far.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows;

namespace WinHost.CSharp
{
    //----------------------------------------------------------
    public class GroupHeaderVisibilityConverter : IValueConverter
    {
        //-----------------------------------------------

        public object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return Visibility.Collapsed;
            }

            // A value that is not a CollectionViewGroup makes group null; the null-conditional
            // checks then fail, and such a value falls through to Visible.
            CollectionViewGroup group = value as CollectionViewGroup;
            if (group?.ItemCount == 0)
            {
                return Visibility.Collapsed;
            }

            // A group keyed by boolean true is hidden, so only groups keyed false or by
            // non-boolean names show a header.
            if (group?.Name is bool && (bool)group.Name)
            {
                return Visibility.Collapsed;
            }

            return Visibility.Visible;
        }

        //-----------------------------------------------

        public object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    //----------------------------------------------------------
    public class GrowingWidthConverter : IValueConverter
    {
        /// <summary>
        /// NaN marks that no real value has arrived yet. The field lives as long as the converter
        /// instance, so every binding that shares one instance shares its maximum.
        /// </summary>
        private double maxValue = Double.NaN;

        //-----------------------------------------------
        public object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // value must be a boxed double; anything else makes the cast throw.
            double val = (double)value;

            if (Double.IsNaN(maxValue) && Double.IsNaN(val))
            {
                return Double.NaN;
            }

            // is this the first value?
            if (Double.IsNaN(maxValue))
            {
                maxValue = val;
            }
            else if (val > maxValue)
            {
                //return the greater value
                maxValue = val;
            }

            // The result never shrinks: inputs 50, 80 and 60 return 50, 80 and 80. A NaN after the
            // first real value returns the stored maximum, because comparisons with NaN are false.
            return maxValue;
        }

        //-----------------------------------------------
        public object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
