/*
 * Splits a bound sequence into consecutive fixed-size groups, each an object array wrapped in
 * Grouping. The size comes from the parameter as an int or numeric string; an unparseable or
 * non-positive size, or a non-enumerable value, returns the value unchanged.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Globalization;
namespace MellaLio.Mobile;
public class ListToGroupsConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        int groupSize = 0;

        if(parameter is int i) {
            groupSize = i;
        }
        else if(parameter is string strParameter) {
            int.TryParse(strParameter, out groupSize);
        }

        if(groupSize > 0 && value is IEnumerable elements) {
            return GetElements(groupSize, elements);
        }

        return value;
    }

    public object ConvertBack(object? value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }

    private Collection<object> GetElements(int groupSize, IEnumerable elements)
    {
        var newElements = new Collection<object>();

        var count = 0;
        object[]? objects = null;

        foreach(var element in elements) {
            if(count == 0) {
                objects = new object[groupSize];
            }

            objects![count] = element;

            // Wraps modulo groupSize, so count returns to 0 exactly when a group fills, and the
            // next element starts a new array.
            count = (count + 1) % groupSize;

            if(count == 0) {
                newElements.Add(new Grouping<object[]>(objects));
            }
        }

        // A leftover partial group is trimmed to its real length: 5 elements in groups of 2 give
        // [a,b], [c,d], [e].
        if(count > 0) {
            if(count < groupSize) {
                var tmpObjects = objects;
                objects = new object[count];

                Array.Copy(tmpObjects!, objects, count);
            }

            newElements.Add(new Grouping<object[]>(objects!));
        }

        return newElements;
    }
}
