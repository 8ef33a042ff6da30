/*
 * Holds one period's point counts as plain integers: regular, guest and manual points, each with a
 * gray counterpart, plus activity and event counts, totals and ranks. Nothing here derives a total
 * or a rank from the separate counts, so every value stays exactly as it was set.
 */
namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// The person's points in one period, by kind, with their rank.
/// </summary>
public class PersonPoint
{
    public RecognitionPeriod Period { get; set; }

    public int NumberOfPoints { get; set; }

    public int NumberOfGuestPoints { get; set; }

    public int NumberOfManualPoints { get; set; }

    public int NumberOfGrayPoints { get; set; }

    public int NumberOfGrayGuestPoints { get; set; }

    public int NumberOfGrayManualPoints { get; set; }

    public int NumberOfActivities { get; set; }

    public int NumberOfEvents { get; set; }

    public int PercentileRank { get; set; }

    public int StarRank { get; set; }

    public int TotalPoints { get; set; }

    public int TotalGrayPoints { get; set; }
}
