/*
 * Record of one reward redemption: the quantity, points redeemed, the date and whether the reward
 * was received.
 */
using System;

namespace MellaLio.Mobile.Models.Api;

public class PersonRewardRedemption
{
    public int Id { get; set; }

    public Reward Reward { get; set; }

    public int Quantity { get; set; }

    public int PointsRedeemed { get; set; }

    public DateTime RedemptionDate { get; set; }

    public bool Received { get; set; }
}
