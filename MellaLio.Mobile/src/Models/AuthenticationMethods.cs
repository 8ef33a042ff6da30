/*
 * Sign-in credential combinations, with None as the zero default; 8 through 11 are unassigned, so
 * those numbers cast to no named member.
 */
namespace MellaLio.Mobile.Models;

public enum AuthenticationMethods
{
    None = 0,
    IdLastName = 1,
    IdBirthdate = 2,
    IdOnly = 3,
    SecondaryIdLastName = 4,
    SecondaryIdBirthdate = 5,
    SecondaryIdOnly = 6,
    LastNameBirthdate = 7,
    IdPasscode = 12,
    SecondaryIdPasscode = 13,
    LastNamePasscode = 14,
    BirthdatePasscode = 15,
    PasscodeOnly = 16,
    EmailAuthentication = 17,
}
