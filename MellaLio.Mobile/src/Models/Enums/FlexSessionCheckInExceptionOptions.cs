/*
 * Check-in rules that can be bypassed; IgnoreOtherSignUps is 0, the default.
 */
namespace MellaLio.Mobile.Models.Enums;

public enum FlexSessionCheckInExceptionOptions
{
    IgnoreOtherSignUps = 0,
    IgnoreNotSignedUp = 1,
    IgnoreNotEligible = 2,
    IgnoreCapacity = 3
}
