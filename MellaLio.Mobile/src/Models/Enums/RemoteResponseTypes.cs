/*
 * Remote call outcomes; Success is 0 and therefore the default value.
 */
namespace MellaLio.Mobile.Models.Enums;

public enum RemoteResponseTypes
{
    Success = 0,
    NotFound = 1,
    Gone = 2,
    Unauthorized = 3,
    Forbidden = 4,
    Error = 5
}
