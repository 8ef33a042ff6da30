namespace MellaLio.Mobile.Models;

/// <summary>
/// CheckInOnly is 0, so unset values mean check-in without check-out.
/// </summary>
public enum CheckInTypes
{
    CheckInOnly = 0,
    CheckInOut = 1
}
