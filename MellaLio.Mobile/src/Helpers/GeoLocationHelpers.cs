namespace MellaLio.Mobile.Helpers;

public static class GeoLocationHelpers
{
    /// <summary>
    /// True when the great-circle distance between the two points is at most radius metres.
    /// </summary>
    public static bool IsDistanceWithinRadius(double latitude, double longitude, double targetLatitude, double targetLongitude, int radius)
    {
        var kilometres = Location.CalculateDistance(latitude, longitude, targetLatitude, targetLongitude, DistanceUnits.Kilometers);
        return kilometres * 1000 <= radius;
    }
}
