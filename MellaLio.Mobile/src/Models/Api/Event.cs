namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// A one-time or repeating school event with its times, location, contact and point values.
/// </summary>
public class Event
{
    public Event()
    {
    }

    /// <summary>
    /// Only Code is set, so the object stands in as a reference, as a check-in does.
    /// </summary>
    public Event(string code)
    {
        Code = code;
    }

    public int Id { get; set; }

    public string Code { get; set; }

    public SchoolYear SchoolYear { get; set; }

    public EventTypes Type { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public string ImageFileName { get; set; }

    public DateTime Date { get; set; }

    public DateTime? StartTime { get; set; }

    public DateTime? EndTime { get; set; }

    public string Link { get; set; }

    public Contact Contact { get; set; }

    public string LocationText { get; set; }

    public string LocationName { get; set; }

    public decimal LocationLatitude { get; set; }

    public decimal LocationLongitude { get; set; }

    public int PointValue { get; set; }

    public int GuestPointValue { get; set; }

    public int GrayPointValue { get; set; }

    public int GrayGuestPointValue { get; set; }

    public string Notes { get; set; }
}
