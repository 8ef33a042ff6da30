namespace MellaLio.Mobile.Helpers;
public class AppVersionHelpers
{
    /// <summary>
    /// Returns true only when currentVersion is higher than appVersion. The dots are removed and
    /// the rest is compared as integers, so "2.3.1" becomes 231 and "2.3.0" becomes 230, and that
    /// pair needs an upgrade. An empty or null currentVersion never asks for an upgrade.
    /// </summary>
    public static bool NeedAppUpgrade(string currentVersion, string appVersion)
    {
        if (currentVersion.IsNullOrEmpty())
        {
            return false;
        }

        var currentVersionNumber = Convert.ToInt32(currentVersion.Replace(".", ""));
        var appVersionNumber = Convert.ToInt32(appVersion.Replace(".", ""));

        if (currentVersionNumber > appVersionNumber)
        {
            return true;
        }

        return false;
    }
}
