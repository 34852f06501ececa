/*
 * Combines several bound values into one boolean. With parameter "ANY" in any letter case, it
 * returns true if some value is true. With "ALL" or no parameter, it returns true only when no
 * value is false. Entries that are not bools are skipped, any other parameter text yields false,
 * and ConvertBack is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Belrador.Common.Converters
{
    public class MultiBooleanConverter : IMultiValueConverter
    {
        const string ALL_TRUE_RETURN_TRUE_ELSE_FALSE = "ALL";
        const string ANY_TRUE_RETURN_TRUE_ELSE_FALSE = "ANY";

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
           
            // This default is overwritten in both branches below, so a null parameter actually
            // means ALL, not ANY.
            string param = ANY_TRUE_RETURN_TRUE_ELSE_FALSE;
            if (parameter != null)
            {
                param = parameter.ToString().ToUpper();
            }
            else
            {
                param = ALL_TRUE_RETURN_TRUE_ELSE_FALSE;
            }

            bool hasAtLeastOneTrue = false;
            // An empty array, or one with no bools at all, gives true in ALL mode because this
            // flag starts true; in ANY mode it gives false.
            bool hasNoFalse = true;
            foreach (var val in values)
            {
                if (val is bool)
                {
                    if (param.Equals(ANY_TRUE_RETURN_TRUE_ELSE_FALSE))
                    {
                        if ((bool)val)
                        {
                            hasAtLeastOneTrue = true;
                        }
                    }
                    else if (param.Equals(ALL_TRUE_RETURN_TRUE_ELSE_FALSE))
                    {
                        if (!((bool)val))
                        {
                            hasNoFalse = false;
                        }
                    }
                }
            }
            if (param.Equals(ANY_TRUE_RETURN_TRUE_ELSE_FALSE))
            {
                return hasAtLeastOneTrue;
            }
            else if (param.Equals(ALL_TRUE_RETURN_TRUE_ELSE_FALSE))
            {
                return hasNoFalse;
            }
            else
            {
                // Parameter text that is neither exactly ANY nor ALL after upper-casing ends here;
                // for example "all " with a trailing space returns false.
                return false;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
