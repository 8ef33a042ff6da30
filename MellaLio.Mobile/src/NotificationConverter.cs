/*
 * Maps a NotificationType to an icon glyph or a theme Color, chosen by the binding's target type;
 * any other target gets the value back unchanged. Confirmation and Success share the check mark
 * and SuccessColor, and every value not listed gets the cross and ErrorColor.
 */
using System.Globalization;
namespace MellaLio.Mobile;
public class NotificationConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Unboxing cast: a value that is not a NotificationType throws here, before the target
        // type is checked.
        var notificationType = (NotificationType)value;

        if(targetType == typeof(Color)) {
            return GetColor(notificationType);
        }

        if(targetType == typeof(string)) {
            return GetIcon(notificationType);
        }

        return value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }

    private string GetIcon(NotificationType notificationType)
    {
        return notificationType switch
        {
            NotificationType.Confirmation => "✓",
            NotificationType.Notification => "\uF0A2",
            NotificationType.Success => "✓",
            NotificationType.Warning => "⚠",
            _ => "×"
        };
    }

    private Color GetColor(NotificationType notificationType)
    {
        var resourceKey = notificationType switch
        {
            NotificationType.Confirmation => "SuccessColor",
            NotificationType.Notification => "InfoColor",
            NotificationType.Success => "SuccessColor",
            NotificationType.Warning => "WarningColor",
            _ => "ErrorColor"
        };

        return ResourceHelper.FindResource<Color>(resourceKey);
    }
}
