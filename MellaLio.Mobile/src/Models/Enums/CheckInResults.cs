/*
 * Check-in outcomes numbered 0 to 19 in a block-scoped namespace; Unknown is 0, so an unset result
 * reads as Unknown, and the removal, guest, warning and error cases each have their own value.
 */
namespace MellaLio.Mobile.Models.Enums
{
    public enum CheckInResults
    {
        Unknown = 0,
        NotSignedUp = 1,
        NotTicketed = 2,
        CheckedIn = 3,
        CheckedOut = 4,
        AlreadyCheckedIn = 5,
        AlreadyCheckedOut = 6,
        CheckInRemoved = 7,
        CheckOutRemoved = 8,
        CheckedInGuest = 9,
        GuestCheckInRemoved = 10,
        NoPrivileges = 11,
        Restricted = 12,
        NotApproved = 13,
        NotPaid = 14,
        LimitReached = 15,
        NotFound = 16,
        NotEligible = 17,
        Warning = 18,
        Error = 19
    }
}
