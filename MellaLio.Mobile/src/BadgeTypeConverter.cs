/*
 * Turns a BadgeTypes value into a boolean that is true for every type except Discounts, and false
 * for Discounts or any value that is not a BadgeTypes.
 */
using MellaLio.Mobile.Models;
using System.Globalization;

namespace MellaLio.Mobile
{
    public class BadgeTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is BadgeTypes)
            {
                var type = (BadgeTypes)value;
                return (type != BadgeTypes.Discounts);
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings can use this converter.
            throw new NotImplementedException();
        }
    }
}
