/*
 * Attendance states; an unset value reads as NotCheckedIn, which is 0.
 */
namespace MellaLio.Mobile.Models;

public enum CheckInStatus
{
    NotCheckedIn = 0,
    CheckedIn = 1,
    CheckedOut = 2,
    AlreadyCheckedIn = 3,
    AlreadyCheckedOut = 4
}
