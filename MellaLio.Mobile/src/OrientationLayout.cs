/*
 * Layout directions; Horizontal is the implicit 0 and therefore the default.
 */
namespace MellaLio.Mobile;

public enum OrientationLayout
{
    Horizontal,
    Vertical,
    InvertedHorizontal,
    InvertedVertical
}
