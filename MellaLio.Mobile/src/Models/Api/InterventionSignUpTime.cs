namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// A weekly time slot during which intervention sign-up is open.
/// </summary>
public class InterventionSignUpTime
{
    public Enums.DayOfWeek Day { get; set; }

    public DateTime StartTime { get; set; }

    public DateTime EndTime { get; set; }
}
