/*
 * Returns the element of a bound list at an index given by the converter parameter.
 */
using System.Collections;
using System.Globalization;

namespace MellaLio.Mobile
{
    /// <summary>
    /// Indexer an item like (ICollection)(value[x]) or ((List<string>)value)[x]
    /// E.g. {Binding Products, Converter={StaticResource ItemAtConverter}, ConverterParameter='0'}
    /// </summary>
	/// <seealso cref="IValueConverter" />
	public class ItemAtConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The index stays 0 when the parameter is null, of another type, or an unparsable
            // string, because TryParse writes 0 when it fails.
            var index = 0;
            switch (parameter)
            {
                case string p:
                    int.TryParse(p, out index);
                    break;

                case int i:
                    index = i;
                    break;
            }

            // On a two-item list, index 3 gives null; a value that is not an IList is returned
            // unchanged.
            if (value is IList list)
                return list.Count > index ? list[index] : null;

            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
