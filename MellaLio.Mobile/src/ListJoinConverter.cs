/*
 * Joins a List<string> or ObservableCollection<string> into one string with " - " between the
 * items, so A and B become "A - B"; any other value is returned unchanged.
 */
using System.Globalization;

namespace MellaLio.Mobile
{
    public class ListJoinConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value is List<string> || value is System.Collections.ObjectModel.ObservableCollection<string>)
                ? string.Join(" - ", value as IEnumerable<string>)
                : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
