namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// One check-in of the person at an event.
/// </summary>
public class EventAttendee
{
    public int Id { get; set; }

    public Event Event { get; set; }

    public DateTime ArrivedDateLocal { get; set; }

    public DateTime? DepartedDateLocal { get; set; }
}
