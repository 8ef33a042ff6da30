/*
 * Puts each word of a string on its own line by replacing every space with a newline; non-string
 * values pass through unchanged.
 */
using System.Globalization;
namespace MellaLio.Mobile;
public class SpaceToBreakLineConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if(value is string strValue) {
            return strValue.Replace(" ", "\n");
        }

        return value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
