/*
 * Replaces null with the current local year in both binding directions and leaves other values as
 * they are, so an unset year both shows and saves as the year at conversion time.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Belrador.Common.Converters
{
    public class YearConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return NullYearToCurrentYear(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return NullYearToCurrentYear(value);
        }



        private object NullYearToCurrentYear(object value)
        {
            if (value == null)
            {
                // The year is read on every call, so null values converted on either side of New
                // Year get different years.
                value = DateTime.Now.Year;
            }
            return value;
        }
    }
}
