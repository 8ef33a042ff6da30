namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// One row of a leaderboard (a person, grade, group or house), in SequenceNumber order.
/// </summary>
public class Leaderboard
{
    public string DisplayName { get; set; }

    public string ImageFileName { get; set; }

    public string ColorCode { get; set; }

    public int Points { get; set; }

    public int SequenceNumber { get; set; }
}
