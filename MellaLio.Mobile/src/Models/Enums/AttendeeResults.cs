/*
 * Attendee lookup outcomes numbered 0 to 12; NotFound is 0 and therefore the default, while
 * Unknown and Error sit at the end.
 */
namespace MellaLio.Mobile.Models.Enums;

public enum AttendeeResults
{
    NotFound = 0,
    CheckedIn = 1,
    AlreadyCheckedIn = 2,
    NotTicketed = 3,
    NotSignedUp = 4,
    NotEligible = 5,
    AtLimit = 6,
    NoPrivileges = 7,
    Restricted = 8,
    CheckedOut = 9,
    AlreadyCheckedOut = 10,
    Unknown = 11,
    Error = 12
}
