namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// How often the person checked in at an intervention.
/// </summary>
public class InterventionAttendeeSummary
{
    public Intervention Intervention { get; set; }

    public int NumberOfCheckIns { get; set; }
}
