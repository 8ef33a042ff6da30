using System.Globalization;
using Microsoft.Maui.Controls.Xaml;

namespace MellaLio.Mobile.Converters;

/// <summary>
/// Turns a session track's colour code ("#RRGGBB") into a Color; no code gives transparent.
/// </summary>
public class SessionTrackColorCodeToColor : IValueConverter, IMarkupExtension
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        => value is string code && !string.IsNullOrEmpty(code) ? Color.FromArgb(code) : Colors.Transparent;

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        => throw new NotSupportedException();

    public object ProvideValue(IServiceProvider serviceProvider) => this;
}
