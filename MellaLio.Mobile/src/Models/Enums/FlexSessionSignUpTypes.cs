/*
 * Assigned is 0, so an unset sign-up type reads as Assigned.
 */
namespace MellaLio.Mobile.Models.Enums;

public enum FlexSessionSignUpTypes
{
    Assigned = 0,
    SelfSignUp = 1
}
