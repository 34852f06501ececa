/*
 * Maps a communication-state string to a red, yellow or green brush for WPF bindings, comparing it
 * case-sensitively with the names of three SystemCommunicationState members.
 */
using Belrador.Common.Enums;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Belrador.Common.Converters
{
    [ValueConversion(typeof(string), typeof(SolidColorBrush))]
    public class TriStateCommunicationToColorConverter : IValueConverter
    {
        /// <summary>
        /// Each converter instance builds its three brushes once and returns the same objects on
        /// every call.
        /// </summary>
        internal SolidColorBrush GREEN { get; } = new SolidColorBrush(Color.FromRgb(0, 255, 0));
        internal SolidColorBrush RED { get; } = new SolidColorBrush(Color.FromRgb(255, 0, 0));
        internal SolidColorBrush YELLOW { get; } = new SolidColorBrush(Color.FromRgb(255, 255, 0));

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null, empty, whitespace and the NoCommunication name all show red.
            if (value is null)
            {
                return RED;
            }

            if (value is string str)
            {
                if (string.IsNullOrWhiteSpace(str))
                {
                    return RED;
                }
                else if (str == SystemCommunicationState.NoCommunication.ToString())
                {
                    return RED;
                }
                else if (str == SystemCommunicationState.PartialCommunication.ToString())
                {
                    return YELLOW;
                }
                else if (str == SystemCommunicationState.FullCommunication.ToString())
                {
                    return GREEN;
                }
            }

            // Non-string values and unmatched strings, such as a differently cased name, return
            // Binding.DoNothing, so the target keeps its current value.
            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings work; writing back to the source throws.
            throw new NotImplementedException();
        }
    }
}
