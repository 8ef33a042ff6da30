namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// A weekly time slot during which flex sign-up is open.
/// </summary>
public class FlexScheduleSignUpTime
{
    public int Id { get; set; }

    public Enums.DayOfWeek Day { get; set; }

    public DateTime StartTime { get; set; }

    public DateTime EndTime { get; set; }
}
