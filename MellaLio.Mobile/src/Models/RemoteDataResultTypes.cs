/*
 * Remote data outcomes; Error is 0, the default, and Success comes last at 7.
 */
namespace MellaLio.Mobile.Models;

public enum RemoteDataResultTypes
{
    Error = 0,
    NotFound = 1,
    Unauthorized = 2,
    AppUpdateRequired = 3,
    TooManyRegistrations = 4,
    Expired = 5,
    NoData = 6,
    Success = 7
}
