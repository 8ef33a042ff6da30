/*
 * Location check outcomes; AtLocation is 0 and therefore the default value.
 */
namespace MellaLio.Mobile.Models.Enums;

public enum LocationResults
{
    AtLocation = 0,
    NotAtLocation = 1,
    NoAccess = 2,
    NotRequired = 3
}
