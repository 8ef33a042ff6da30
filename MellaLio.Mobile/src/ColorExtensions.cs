/*
 * Formats a Color as #AARRGGBB hex, scaling each 0 to 1 channel by 255 and dropping the fraction.
 */
namespace MellaLio.Mobile;
public static class ColorExtensions
{
    public static string ToHexString(this Color color)
    {
        var r = (int)(color.Red * 255);
        var g = (int)(color.Green * 255);
        var b = (int)(color.Blue * 255);
        var a = (int)(color.Alpha * 255);

        return $"#{a:X2}{r:X2}{g:X2}{b:X2}";
    }
}
