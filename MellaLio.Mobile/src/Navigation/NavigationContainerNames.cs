/*
 * String constants naming the registration and main navigation containers, each equal to its
 * constant's name.
 */
namespace MellaLio.Mobile.Navigation
{
    public class NavigationContainerNames
    {
        public const string RegistrationContainer = "RegistrationContainer";
        public const string MainContainer = "MainContainer";
    }
}
