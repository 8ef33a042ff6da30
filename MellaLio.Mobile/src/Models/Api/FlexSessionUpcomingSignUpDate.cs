namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// The dates a person can sign up for flex sessions on, and when sign-up is open.
/// </summary>
public class FlexSessionUpcomingSignUpDate
{
    public List<DateTime> Dates { get; set; }

    public List<FlexScheduleSignUpTime> Times { get; set; }

    public bool IsSignUpClosed { get; set; }
}
