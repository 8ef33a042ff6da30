/*
 * Location search outcomes; HasEvents is 0 and thus the default value.
 */
namespace MellaLio.Mobile.Models.Enums;

public enum FindLocationResultTypes
{
    HasEvents = 0,
    NoEventsFound = 1,
    NoLocationAvailable = 2,
}
