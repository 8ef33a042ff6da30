namespace MellaLio.Mobile;

/// <summary>
/// The count shown on the home page's notification bell.
/// </summary>
public class Badge : Label
{
}
