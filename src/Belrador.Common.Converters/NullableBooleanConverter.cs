/*
 * Replaces null with false in both binding directions, so a null bool? shows as unchecked and
 * writes false back; any non-null value, bool or not, passes through unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Belrador.Common.Converters
{
    public class NullableBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return NullableBooleanToFalse(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return NullableBooleanToFalse(value);
        }



        private object NullableBooleanToFalse(object value)
        {
            if (value == null)
            {
                return false;
            }
            else
            {
                return value;
            }
        }
    }
}
