/*
 * Declares two calls for switching the status bar between light and dark.
 */
namespace MellaLio.Mobile.Helpers;

public interface IStatusBarColor
{
    void SetLightStatusBar();
    void SetDarkStatusBar();
}
