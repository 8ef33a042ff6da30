/*
 * Check-in target kinds; Event is 0 and so the default.
 */
namespace MellaLio.Mobile.Models;

public enum CheckInItemTypes
{
    Event = 0,
    FlexSession = 1,
    Intervention = 2
}
