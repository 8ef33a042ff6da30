namespace MellaLio.Mobile;

/// <summary>
/// Corner placements; TopRight is the implicit 0 and therefore the default.
/// </summary>
public enum StatusIndicatorPosition
{
    TopRight,
    TopLeft,
    BottomRight,
    BottomLeft,
}
