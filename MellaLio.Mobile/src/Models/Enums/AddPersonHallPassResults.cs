/*
 * Outcomes of adding a hall pass, numbered 0 to 10; Added is 0, so an unset result reads as Added.
 */
namespace MellaLio.Mobile.Models.Enums;

public enum AddPersonHallPassResults
{
    Added = 0,
    Disabled = 1,
    HasExisting = 2,
    AtLimit = 3,
    Error = 4,
    Closed = 5,
    AtIndividualLimit = 6,
    Restricted = 7,
    Blackout = 8,
    NotEligible = 9,
    Cooldown = 10
}
