namespace MellaLio.Mobile.Models;

/// <summary>
/// Platforms start at 1 and skip 4; default zero matches nothing.
/// </summary>
public enum DevicePlatforms
{
    Android = 1,
    iOS = 2,
    UWP = 3,
    Unknown = 5
}
