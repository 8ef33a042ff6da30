using MellaLio.Mobile.Models.Enums;

namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// Sent to check in at (or out of) an intervention, and read back with the server's Result.
/// </summary>
public class InterventionAttendeeCheckIn
{
    public int Id { get; set; }

    public Intervention Intervention { get; set; }

    public DateTime ArrivedDate { get; set; }

    public DateTime ArrivedDateLocal { get; set; }

    public DateTime? DepartedDate { get; set; }

    public DateTime? DepartedDateLocal { get; set; }

    public DataSource Source { get; set; }

    public CheckInResults Result { get; set; }
}
