namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// The dates a person can sign up for interventions on, and when sign-up is open.
/// </summary>
public class InterventionUpcomingSignUp
{
    public List<DateTime> Dates { get; set; }

    public List<InterventionSignUpTime> Times { get; set; }

    public bool IsSignUpClosed { get; set; }
}
