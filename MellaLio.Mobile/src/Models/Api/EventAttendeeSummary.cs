namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// How often the person checked in at an event, and with how many guests.
/// </summary>
public class EventAttendeeSummary
{
    public Event Event { get; set; }

    public int NumberOfCheckIns { get; set; }

    public int NumberOfGuests { get; set; }
}
