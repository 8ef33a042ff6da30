/*
 * Appends AM or PM based on the hour before the first colon, without changing the hour: "09:15"
 * becomes "09:15 AM" and "13:30" becomes "13:30 PM".
 */
using System.Globalization;
namespace MellaLio.Mobile;
public class StringToTimeConverter : IValueConverter
{
    public object? Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if(value is string strValue) {
            if(int.TryParse(strValue.Split(":")[0], out var hours)) {
                if(hours < 12) {
                    return strValue += " AM";
                }

                return strValue += " PM";
            }

            // An unparseable hour returns the text unchanged; a non-string value returns null.
            return strValue;
        }

        return null;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
