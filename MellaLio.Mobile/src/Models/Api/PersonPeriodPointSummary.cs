namespace MellaLio.Mobile.Models.Api;

/// <summary>
/// The person's points in the current period and how many they have redeemed.
/// </summary>
public class PersonPeriodPointSummary
{
    public RecognitionPeriod Period { get; set; }

    public int TotalPoints { get; set; }

    public int StarRank { get; set; }

    public int PointsRedeemed { get; set; }
}
