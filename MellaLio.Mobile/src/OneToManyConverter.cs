/*
 * Repeats one bound value as an array of (value, index) tuples, with the count given as an int or
 * numeric string parameter.
 */
using System.Globalization;
namespace MellaLio.Mobile;
public class OneToManyConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        var count = 0;

        if(parameter is int i) {
            count = i;
        }
        else if(parameter is string strParameter) {
            int.TryParse(strParameter, out count);
        }

        if(count > 0) {
            var tuples = new object[count];

            for(var j = 0; j < count; j++) {
                tuples[j] = new Tuple<object, int>(value, j);
            }

            return tuples;
        }

        // A missing, unparseable or non-positive count still yields one tuple, (value, 0); a count
        // of 3 gives indices 0, 1 and 2.
        return new Tuple<object, int>[1] {
            new Tuple<object, int>(value, 0)
        };
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
