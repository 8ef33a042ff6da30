using MellaLio.Mobile.Models.Enums;

namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// Sent to check in at (or out of) an event, and read back with the server's Result. The arrived
/// and departed dates go both in UTC and as the device's local time.
/// </summary>
public class EventAttendeeCheckIn
{
    public int Id { get; set; }

    public Event Event { get; set; }

    public DateTime ArrivedDate { get; set; }

    public DateTime ArrivedDateLocal { get; set; }

    public DateTime? DepartedDate { get; set; }

    public DateTime? DepartedDateLocal { get; set; }

    public DataSource Source { get; set; }

    public CheckInResults Result { get; set; }
}
