namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// One check-in of the person at an intervention.
/// </summary>
public class InterventionAttendee
{
    public int Id { get; set; }

    public Intervention Intervention { get; set; }

    public DateTime ArrivedDateLocal { get; set; }

    public DateTime? DepartedDateLocal { get; set; }
}
