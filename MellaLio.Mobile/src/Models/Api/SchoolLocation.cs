/*
 * A named location given by decimal latitude and longitude, an integer radius and a time zone
 * string. HasCoordinates is a stored flag, not derived from the coordinates.
 */
namespace MellaLio.Mobile.Models.Api;

public class SchoolLocation
{
    public string Name { get; set; }

    public string Description { get; set; }

    public decimal Latitude { get; set; }

    public decimal Longitude { get; set; }

    public int Radius { get; set; }

    public bool HasCoordinates { get; set; }

    public string TimeZone { get; set; }
}
