/*
 * Turns several booleans into a Visibility that hides the target when they are true. If the
 * parameter contains "ANY", one true value hides it; otherwise it hides only when every bool is
 * true. If the parameter also contains "COLLAPSED", the hidden state is Collapsed rather than
 * Hidden, so "ANY,COLLAPSED" combines both. Values that are not bools are ignored, and ConvertBack
 * is not supported.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Belrador.Common.Converters
{
    public class MultiInverseBooleanToVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {


            bool orLogicWithIfNotEqualReturnVisible = false;
            // Starts true, so in the default mode an empty array, or one with no bools, hides the
            // target.
            bool andLogicWithIfEqualReturnVisible = true;

            if (parameter != null)
            {
                // This is a substring test, so any parameter text containing ANY, such as "MANY",
                // switches to OR mode.
                if (parameter.ToString().ToUpper().Contains("ANY"))
                {
                    orLogicWithIfNotEqualReturnVisible = true;
                }
            }

            if (orLogicWithIfNotEqualReturnVisible == false)
            {
                foreach (var val in values)
                {
                    if (val is bool)
                    {
                        andLogicWithIfEqualReturnVisible = andLogicWithIfEqualReturnVisible && ((bool)val);
                    }
                }
            }
            else
            {

                // Returns at the first true bool; for example {false, true} with "ANY" gives
                // Hidden.
                foreach (var val in values)
                {
                    if (val is bool)
                    {
                        if ((bool)val)
                        {
                            if (parameter != null)
                            {
                                if (parameter.ToString().ToUpper().Contains("COLLAPSED"))
                                {

                                    return Visibility.Collapsed;
                                }
                                else
                                {
                                    return Visibility.Hidden;
                                }
                            }
                            else
                            {
                                return Visibility.Hidden;
                            }
                        }
                    }
                }
                // Reached only when no bool value is true, which includes an empty array.
                return Visibility.Visible;

            }


            // Example: {true, false} leaves the flag false and gives Visible, while {true, "x"}
            // keeps it true and hides.
            if (andLogicWithIfEqualReturnVisible)
            {
                if (parameter != null)
                {
                    if (parameter.ToString().ToUpper().Contains("COLLAPSED"))
                    {

                        return Visibility.Collapsed;
                    }
                    else
                    {
                        return Visibility.Hidden;
                    }
                }
                else
                {
                    return Visibility.Hidden;
                }
            }
            else
                return Visibility.Visible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
