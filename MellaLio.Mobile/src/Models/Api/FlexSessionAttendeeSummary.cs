namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// How often a person checked in at a flex session, and for how long in all.
/// </summary>
public class FlexSessionAttendeeSummary
{
    public FlexSession Session { get; set; }

    public PersonItemIdentifier Person { get; set; }

    public int NumberOfCheckIns { get; set; }

    public TimeSpan? TotalElapsedTime { get; set; }
}
