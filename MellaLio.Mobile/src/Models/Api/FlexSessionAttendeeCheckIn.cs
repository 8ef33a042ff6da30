using MellaLio.Mobile.Models.Enums;

namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// Sent to check in at (or out of) a flex session, and read back with the server's Result. The
/// check-out sends only Id, the dates and Source.
/// </summary>
public class FlexSessionAttendeeCheckIn
{
    public int Id { get; set; }

    public FlexSession Session { get; set; }

    public DateTime ArrivedDate { get; set; }

    public DateTime ArrivedDateLocal { get; set; }

    public DateTime? DepartedDate { get; set; }

    public DateTime? DepartedDateLocal { get; set; }

    public DataSource Source { get; set; }

    public CheckInResults Result { get; set; }
}
