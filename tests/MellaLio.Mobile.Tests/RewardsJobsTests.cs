/*
 * Checks the Rewards tab against the stub server for the default student: the balance, locks and
 * order, redeeming and cancelling, point refresh, and the leaderboards. RedeemElsewhere posts a
 * redemption straight to the API under the student's seeded token, so the server's balance changes
 * while the app still holds the earlier one. The tests use this to show the server's refusal and
 * the cached balance. A theory checks the lock, redeem and status rules of
 * PersonRewardEligibilityView without the device.
 */
using System.Net.Http.Json;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Models.Enums;

namespace MellaLio.Mobile.Tests;

[Collection("Device")]
public class RewardsJobsTests
{
    /// <summary>Ana's other phone (her seeded token) redeems a reward while this one looks on.</summary>
    static void RedeemElsewhere(Harness phone, string code)
    {
        // The Token and X-School-Key headers make the server treat this call as the same student
        // on another device. EnsureSuccessStatusCode throws on a refusal, failing the test at this
        // call.
        using var client = new HttpClient();
        client.DefaultRequestHeaders.Add("Token", "demo-ana");
        client.DefaultRequestHeaders.Add("X-School-Key", "MLHS");
        client.PostAsJsonAsync(phone.Api + "/rewards/redeem", new { Reward = new { Code = code }, Quantity = 1 }).Result.EnsureSuccessStatusCode();
    }

    [Fact]
    public void Rewards_ShowPointsAndLocks_RedeemTakesThePoints_AndTheServersRefusalShows()
    {
        using var phone = new Harness();
        phone.SignIn();
        var screen = phone.Input("tab Rewards");
        Assert.Contains("130 points available", screen);
        // The screen text is normalized to '\n' so that each reward name is matched with the
        // status printed under it.
        Assert.Contains("Pizza with the Principal\nRequired: 500 points", screen.ReplaceLineEndings("\n"));
        Assert.Contains("Snack Bar Voucher\nOut of stock", screen.ReplaceLineEndings("\n"));
        Assert.True(screen.IndexOf("Homework Pass") < screen.IndexOf("Pizza with the Principal"), "unlocked rewards come first");

        phone.Input("tap Homework Pass");
        Assert.Contains("Are you sure?", phone.Input("tap Redeem Reward"));
        // Redeeming the 50-point pass takes the balance from 130 to 80 without a refresh.
        Assert.Contains("80 points available", phone.Input("tap Redeem"));
        Assert.Contains("Homework Pass · Redeemed 50 points", phone.Input("tap Redemptions"));
        phone.Input("back");

        // A reward that costs more than the balance opens without a Redeem Reward button.
        Assert.DoesNotContain("Redeem Reward", phone.Input("tap Pizza with the Principal"));
        phone.Input("back");
        phone.Input("tap Homework Pass");
        phone.Input("tap Redeem Reward");
        // The other device spends another 50, so the server holds 30 while this screen still
        // offers the reward. The server's refusal then shows with those numbers.
        RedeemElsewhere(phone, "HWPASS");
        screen = phone.Input("tap Redeem");
        Assert.Contains("Not Redeemed", screen);
        Assert.Contains("Sorry, you need 50 points to redeem this reward and you have 30", screen);
    }

    [Fact]
    public void CancelRedemption_GivesThePointsBack_AndPointsAreFetchedAtMostEveryTenMinutesUnlessRefreshed()
    {
        using var phone = new Harness();
        phone.SignIn();
        Assert.Contains("130 points available", phone.Input("tab Rewards"));
        RedeemElsewhere(phone, "LUNCH");
        phone.Input("tab Home");
        // The other redemption took 30 points, yet returning to Rewards shows the cached 130 until
        // ↻ fetches again and shows 100.
        Assert.Contains("130 points available", phone.Input("tab Rewards"));
        Assert.Contains("100 points available", phone.Input("tap ↻"));

        void RedeemThenCancel()
        {
            phone.Input("tap Homework Pass");
            phone.Input("tap Redeem Reward");
            // From 100 the pass leaves 50. Cancelling gives the 50 back and removes the redemption
            // from the list.
            Assert.Contains("50 points available", phone.Input("tap Redeem"));
            phone.Input("tap Redemptions");
            phone.Input("tap Homework Pass");
            Assert.Contains("Do you want to cancel this reward?", phone.Input("tap Cancel Redemption"));
            Assert.DoesNotContain("Homework Pass", phone.Input("tap Cancel"));
        }
        // Leaving My Redemptions after a cancel, by the phone's back or the page's ←, shows the points given back.
        RedeemThenCancel();
        Assert.Contains("100 points available", phone.Input("back"));
        RedeemThenCancel();
        Assert.Contains("100 points available", phone.Input("tap ←"));
    }

    [Fact]
    public void Leaderboards_RankStudentsHousesGradesAndGroupsByPoints()
    {
        using var phone = new Harness();
        phone.SignIn();
        var menu = phone.Input("tap Leaderboards");
        Assert.Contains("- House Leaderboard", menu);
        // The student ranks second on the student board, with names shortened to a last initial.
        Assert.Contains("#2 · Ana C. · 160 points", phone.Input("tap Leaderboard"));
        phone.Input("back");
        Assert.Contains("#1 · Dragon · 240 points", phone.Input("tap House Leaderboard"));
        phone.Input("back");
        Assert.Contains("#1 · Grade 10th Grade · 400 points", phone.Input("tap Grade Leaderboard"));
        phone.Input("back");
        Assert.Contains("#1 · Robotics Team · 400 points", phone.Input("tap Group Leaderboard"));
    }

    /// <summary>
    /// Each row gives eligible, available, limit, redeemed and selfRedeem, then the expected lock,
    /// redeem and status. In row four, 2 redeemed against a limit of 2 shows Redeemed even though
    /// stock is also out. In row five, a limit of 0 with 9 redeemed stays unlocked, and without
    /// self-redemption CanRedeem is false.
    /// </summary>
    [Theory]
    [InlineData(true, true, 2, 1, true, false, true, "Cost: 50 points")]
    [InlineData(false, true, 2, 1, true, true, false, "Required: 50 points")]
    [InlineData(true, false, 2, 1, true, true, false, "Out of stock")]
    [InlineData(true, false, 2, 2, true, true, false, "Redeemed")]
    [InlineData(true, true, 0, 9, false, false, false, "Cost: 50 points")]
    public void ARewardIsLockedWhenNotEligible_OutOfStock_OrAtItsLimit(bool eligible, bool available, int limit, int redeemed, bool selfRedeem,
        bool locked, bool canRedeem, string status)
    {
        var reward = new PersonRewardEligibilityView
        {
            RewardType = RewardTypes.Points, RewardPointValue = 50, RewardIsPointsDeduction = true, RewardIsRedeemable = true,
            RewardAllowSelfRedemption = selfRedeem, RewardIsRedemptionAvailable = available, RewardLimitNumber = limit,
            QuantityRedeemed = redeemed, IsPointsEligible = eligible
        };
        Assert.Equal(locked, reward.IsLocked);
        Assert.Equal(canRedeem, reward.CanRedeem);
        Assert.Equal(status, reward.RewardStatusDisplay);
    }
}
