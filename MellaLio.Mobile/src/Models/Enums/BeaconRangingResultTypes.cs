/*
 * Beacon scan outcomes; HasEvents is 0 and therefore the default value.
 */
namespace MellaLio.Mobile.Models.Enums;

public enum BeaconRangingResultTypes
{
    HasEvents = 0,
    NoEventsFound = 1,
    NoBluetooth = 2,
    Error = 3
}
