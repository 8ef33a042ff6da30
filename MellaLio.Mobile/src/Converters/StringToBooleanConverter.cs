using System.Globalization;
using Microsoft.Maui.Controls.Xaml;

namespace MellaLio.Mobile.Converters;

/// <summary>
/// True when the string has text, false when it is null or empty.
/// </summary>
public class StringToBooleanConverter : IValueConverter, IMarkupExtension
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        => !string.IsNullOrEmpty(value as string);

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        => throw new NotSupportedException();

    public object ProvideValue(IServiceProvider serviceProvider) => this;
}
