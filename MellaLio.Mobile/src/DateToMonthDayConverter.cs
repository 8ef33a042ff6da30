/*
 * Formats a DateTime as abbreviated month and two-digit day, such as Mar 05, and turns any other
 * value into an empty string.
 */
using System.Globalization;

namespace MellaLio.Mobile
{
    public class DateToMonthDayConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is DateTime timestamp
                ? timestamp.ToString("MMM dd")
                : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
