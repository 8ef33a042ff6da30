/*
 * Pairs a reward with a person's redeemed quantity, period points and three separate eligibility
 * flags by points, percentage and rank.
 */
namespace MellaLio.Mobile.Models.Api;

public class PersonRewardEligibility
{
    public Reward Reward { get; set; }

    public int QuantityRedeemed { get; set; }

    public int PeriodPoints { get; set; }

    public bool IsPointsEligible { get; set; }

    public bool IsPercentageEligible { get; set; }

    public bool IsRankEligible { get; set; }
}
