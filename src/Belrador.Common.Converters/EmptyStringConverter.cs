/*
 * Turns empty strings into null in both binding directions, so clearing a text box writes null to
 * its source; every other value passes through unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Belrador.Common.Converters
{
    public class EmptyStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return EmptyStringToNull(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return EmptyStringToNull(value);
        }


        private object EmptyStringToNull(object value)
        {
            string str = value as string;
            // For non-string values str is null, so the second test only catches a real "" string;
            // whitespace such as " " is kept as is.
            if (value == null || str == string.Empty)
            {
                return null;

            }
            return value;
        }
    }
}
