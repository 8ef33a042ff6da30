/*
 * Sign-up limit scopes; None is 0 and therefore the default value.
 */
namespace MellaLio.Mobile.Models;

public enum PersonSignUpLimitTypes
{
    None = 0,
    School = 1,
    InterventionType = 2
}
