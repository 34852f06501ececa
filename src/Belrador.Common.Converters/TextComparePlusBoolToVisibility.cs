/*
 * Shows the target only when the first value, a string, equals the second value ignoring case and
 * the boolean flag or flags are true. Three values mean text, comparand and one flag; four add a
 * second flag. Any other count, or wrong types at positions 0, 2 or 3, gives Collapsed.
 * ConvertBack is not supported.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Belrador.Common.Converters
{
    public class TextComparePlusBoolToVisibility : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Count().Equals(3))
            {
                // values[1] is not type-checked and is compared through ToString, so a bound
                // number 5 matches the text "5".
                if (values[0] is string && values[2] is bool)
                {
                    // Example: {"abc", "ABC", true} gives Visible, and {"abc", "ABC", false} gives
                    // Collapsed. A null comparand yields null through ?., which never equals the
                    // string.
                    if (values[0].ToString().ToUpper() == values[1]?.ToString().ToUpper() && System.Convert.ToBoolean(values[2]))
                    {
                        // The first value is a string, the 3rd is a boolean
                        return Visibility.Visible;
                    }
                    else
                    {
                        return Visibility.Collapsed;
                    }
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
            else if (values.Count().Equals(4))
            {
                if (values[0] is string && values[2] is bool && values[3] is bool)
                {
                    // Same test as the three-value case, but both flags must be true.
                    if (values[0].ToString().ToUpper().Equals(values[1]?.ToString().ToUpper()) && System.Convert.ToBoolean(values[2]) && System.Convert.ToBoolean(values[3]))
                    {
                        return Visibility.Visible;
                    }
                    else
                    {
                        return Visibility.Collapsed;
                    }
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
