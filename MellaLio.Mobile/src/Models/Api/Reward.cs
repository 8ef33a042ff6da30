/*
 * Data for one reward: identity and display text, type and recognition period, point, percentage
 * and rank thresholds, a limit, and flags for redeemability, point deduction, self-redemption and
 * its cancellation. It holds no logic.
 */
using AutoMapper;
using MellaLio.Mobile.Models.Enums;

namespace MellaLio.Mobile.Models.Api;

public class Reward
{
    // default constructor
    public Reward() { }

    /// <summary>
    /// Sets only Code; every other property keeps its default of null, zero or false.
    /// </summary>
    public Reward(string code)
    {
        Code = code;
    }

    public string Code { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public string Link { get; set; }

    public string ImageFileName { get; set; }

    public RewardTypes Type { get; set; }

    public RecognitionPeriod Period { get; set; }

    public int PointValue { get; set; }

    public int PercentageValue { get; set; }

    public int RankNumber { get; set; }

    public bool IsRedeemable { get; set; }

    public bool IsPointsDeduction { get; set; }

    public int LimitNumber { get; set; }

    public bool AllowSelfRedemption { get; set; }

    public bool AllowSelfRedemptionCancel { get; set; }

    public string RedemptionInstructions { get; set; }

    public bool IsRedemptionAvailable { get; set; }
}
