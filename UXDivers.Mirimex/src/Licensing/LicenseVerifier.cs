namespace UXDivers.Mirimex.Licensing;

/// <summary>
/// The kit's features that its constructors and setup calls check against the licence.
/// </summary>
public enum LicenseFeatures
{
    BasicAnimations,
    Calendar,
    Charts,
    DataPresenter,
    Expressions,
    Maps,
    MapsSetup,
    PieRingCharts,
    Pin
}

/// <summary>
/// Checks kit features against the app's licence. No licence ships with this app, so every
/// feature checked is unlicensed and raises the licence notice; the app goes on running behind it.
/// </summary>
public static class LicenseVerifier
{
    public static void VerifyFeature(params LicenseFeatures[] features)
    {
        var names = string.Join(", ", features);
        LicenseInfoDialog.RaiseError(
            "No valid license was found for this application.",
            $"No valid license file was found. Unlicensed feature(s): {names}.");
    }
}
