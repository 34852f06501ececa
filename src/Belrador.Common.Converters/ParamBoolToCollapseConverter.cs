/*
 * Maps a boolean to Visibility, with the direction set by a required parameter of "Regular" or
 * "Inverse" in any letter case. Under Regular, true gives Visible and false gives Collapsed;
 * Inverse swaps them. ConvertBack is not supported.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Belrador.Common.Converters
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class ParamBoolToCollapseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			// System.Convert.ToBoolean accepts bools and strings such as "True", and turns null
			// into false.
			var bln = System.Convert.ToBoolean(value);
			// The parameter must be non-null, since ToString is called on it directly.
			var param = parameter.ToString().ToUpper();
			if (param == "INVERSE") {
				return bln ? Visibility.Collapsed : Visibility.Visible;
			} else if (param == "REGULAR") {
				return !bln ? Visibility.Collapsed : Visibility.Visible;
			} else {
				throw new Exception("Converter parameter must be a string containing either \"Regular\" for regular boolean conversion OR \"Inverse\" for inverse boolean conversion");
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {



            throw new NotImplementedException();
        }
    }
}
