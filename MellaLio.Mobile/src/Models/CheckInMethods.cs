/*
 * Check-in means; Beacon is 0 and therefore the default value.
 */
namespace MellaLio.Mobile.Models;

public enum CheckInMethods
{
    Beacon = 0,
    Code = 1,
    Location = 2,
    QrCode = 3
}
