namespace MellaLio.Mobile.Helpers;
public class AppVersionHelpers
{
    /// <summary>
    /// Returns true only when currentVersion is higher than appVersion. The dot-separated segments
    /// are compared as integers one by one, missing segments counting as 0, so "2.3.1" is higher than
    /// "2.3.0", and that pair needs an upgrade. An empty or null currentVersion never asks for an upgrade.
    /// </summary>
    public static bool NeedAppUpgrade(string currentVersion, string appVersion)
    {
        if (currentVersion.IsNullOrEmpty())
        {
            return false;
        }

        var currentParts = currentVersion.Split('.');
        var appParts = appVersion.Split('.');

        for (var i = 0; i < Math.Max(currentParts.Length, appParts.Length); i++)
        {
            var currentVersionNumber = i < currentParts.Length ? Convert.ToInt32(currentParts[i]) : 0;
            var appVersionNumber = i < appParts.Length ? Convert.ToInt32(appParts[i]) : 0;

            if (currentVersionNumber != appVersionNumber)
            {
                return currentVersionNumber > appVersionNumber;
            }
        }

        return false;
    }
}
