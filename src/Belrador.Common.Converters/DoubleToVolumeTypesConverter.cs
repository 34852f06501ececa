/*
 * Converts between a numeric volume and a VolumeTypes member for WPF data binding. Convert parses
 * the value's string form and returns Unknown for null, unparsable or non-positive input.
 * Otherwise it scans the enum for a member whose masked or true volume equals the number, falling
 * back to Unknown. ConvertBack returns the true volume for the listed members, leaves the source
 * untouched for Unknown, and returns zero for anything else.
 */
using Belrador.Common.Enums;
using Belrador.Common.Extensions;
using System;
using System.Globalization;
using System.Windows.Data;
using static Belrador.Common.Enums.VolumeTypes;

namespace Belrador.Common.Converters
{
    public class DoubleToVolumeTypesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return VolumeTypes.Unknown;

            double volumeInputDouble;
            // Parsing the ToString form accepts both strings and boxed numbers; this TryParse
            // overload uses the current thread culture, not the culture argument.
            if (!double.TryParse(value.ToString(), out volumeInputDouble)) return VolumeTypes.Unknown;
            if (volumeInputDouble <= 0) return VolumeTypes.Unknown;

            // Members are tried in enum order, so the first match wins. Equality is exact, so a
            // value that differs from a stored volume by any fraction falls through to Unknown.
            foreach(VolumeTypes volumeOptionEnum in Enum.GetValues(typeof(VolumeTypes)))
            {
                if (volumeOptionEnum.GetMaskedVolumeML() == volumeInputDouble) return volumeOptionEnum;
                if (volumeOptionEnum.GetTrueVolumeML() == volumeInputDouble) return volumeOptionEnum;
            }

            return Unknown;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return 0d;
            if (!(value is VolumeTypes)) return 0d;
            VolumeTypes volumeTypesEnum = (VolumeTypes)value;

            switch (volumeTypesEnum)
            {
                case VolumeTypes.TwoMicroliters:
                case VolumeTypes.EightMicroliters:
                case VolumeTypes.TwentyMicroliters:      
                case VolumeTypes.FiftyMicroliters:
                case VolumeTypes.HundredMicroliters:
                case VolumeTypes.ThreeFiftyMicroliters:
                case VolumeTypes.SevenFiftyMicroliters:
                case VolumeTypes.OneThousandFiveHundredMicroliters:
                    return volumeTypesEnum.GetTrueVolumeML();
                case VolumeTypes.Unknown:
                    // Binding.DoNothing makes WPF skip the write, so the source keeps its previous
                    // number instead of being set to zero.
                    return Binding.DoNothing;   
                // Any member not listed above, such as one added to the enum later, converts back
                // to zero.
                default:
                    return 0d; 
            }
        }
    }
}
