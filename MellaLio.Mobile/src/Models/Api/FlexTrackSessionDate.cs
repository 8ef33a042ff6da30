namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// A flex session offered on one date, with its capacity. CapacityLimitNumber null means no limit.
/// </summary>
public class FlexTrackSessionDate
{
    public DateTime Date { get; set; }

    public int? CapacityLimitNumber { get; set; }

    public bool DisableSelfSignUp { get; set; }

    public string Notes { get; set; }

    public FlexSession Session { get; set; }
}
