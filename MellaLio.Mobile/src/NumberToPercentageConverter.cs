/*
 * Turns a double fraction into a whole percentage rounded down, so 0.256 becomes 25.0; any
 * non-double value, an int included, yields null.
 */
using System.Globalization;
namespace MellaLio.Mobile;
public class NumberToPercentageConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if(value is double dblValue) {
            return Math.Floor(dblValue * 100);
        }

        return null;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
