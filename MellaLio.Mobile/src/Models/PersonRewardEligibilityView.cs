/*
 * Wraps one reward's eligibility data for a person and derives the display state a reward screen
 * binds to. The stored flags IsPointsEligible, IsPercentageEligible and IsRankEligible feed
 * IsEligible. The stock and redemption counts feed IsOutOfStock and ReachedRewardLimit. Those
 * three combine into IsLocked. Icon, the Show flags, CanRedeem and RewardStatusDisplay are
 * computed again on each read, so nothing is cached and setting any property changes them at once.
 * When IsDefault is set, RewardStatusDisplay returns an empty string before any other check.
 */
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models.Enums;

namespace MellaLio.Mobile.Models
{
    public class PersonRewardEligibilityView
    {
        public string RewardCode { get; set; }
        public string RewardName { get; set; }
        public string RewardDescription { get; set;}
        public string RewardLink { get; set; }
        public string RewardImageFileName { get; set; }
        public RewardTypes RewardType { get; set; }
        public int RewardPeriodId { get; set; }
        public string RewardPeriodName { get; set; }
        public int RewardPointValue { get; set; }
        public int RewardPercentageValue { get; set; }
        public int RewardRankNumber { get; set; }
        public bool RewardIsRedeemable { get; set; }
        public bool RewardIsPointsDeduction { get; set; }
        public int RewardLimitNumber { get; set; }
        public bool RewardAllowSelfRedemption { get; set; }
        public string RewardRedemptionInstructions { get; set; }
        public bool RewardIsRedemptionAvailable { get; set; }
        public int QuantityRedeemed { get; set; }
        public int PeriodPoints { get; set; }
        public bool IsPointsEligible { get; set; }
        public bool IsPercentageEligible { get; set; }
        public bool IsRankEligible { get; set; }
        public bool IsDefault { get; set; }
        /// <summary>
        /// Period ids of 0 and 1 do not count as custom; only 2 and above do.
        /// </summary>
        public bool IsCustomPeriod => RewardPeriodId > 1;
        public bool HasDescription => RewardDescription.IsNotNullOrEmpty();
        public bool HasLink => RewardLink.IsNotNullOrEmpty();
        public string LinkDisplay => RewardLink.Truncate(45);
        public bool HasImage => RewardImageFileName.IsNotNullOrEmpty();
        public string ImageUri
        {
            get
            {
                // Prefixes AppConstants.ImagesBaseUri to the file name, or yields an empty string
                // so a bare base address is never bound.
                if (HasImage) return AppConstants.ImagesBaseUri + RewardImageFileName;
                else return string.Empty;
            }
        }
        /// <summary>
        /// A limit of zero or less means no limit applies, so ReachedRewardLimit stays false
        /// whatever QuantityRedeemed holds.
        /// </summary>
        public bool HasRewardLimit => RewardLimitNumber > 0;
        public bool HasRedemptionInstructions => RewardRedemptionInstructions.IsNotNullOrEmpty();
        public string RedemptionInstructionsDisplay
        {
            get
            {
                if (HasRedemptionInstructions) return RewardRedemptionInstructions;
                // With no instructions, only rewards that cannot be self-redeemed get the fixed
                // contact text; self-redeemable ones show nothing.
                if (!RewardAllowSelfRedemption) return "Contact your school to get this reward...";
                return string.Empty;
            }
        }
        public bool IsEligible => IsPointsEligible || IsPercentageEligible || IsRankEligible;
        /// <summary>
        /// Example: a limit of 3 with 3 redeemed is reached, and with 2 redeemed it is not.
        /// </summary>
        public bool ReachedRewardLimit => HasRewardLimit && QuantityRedeemed >= RewardLimitNumber;
        /// <summary>
        /// Only redeemable rewards can be out of stock; a non-redeemable reward with
        /// RewardIsRedemptionAvailable false is not.
        /// </summary>
        public bool IsOutOfStock => RewardIsRedeemable && !RewardIsRedemptionAvailable;
        public bool IsLocked => !IsEligible || IsOutOfStock || ReachedRewardLimit;
        public string Icon
        {
            get
            {
                // Order matters: a reached limit shows its own glyph even when the reward is also
                // ineligible or out of stock. Any other locked case gets the second glyph, and an
                // unlocked reward gets the third.
                if (ReachedRewardLimit) return "\uF06B";
                if (!IsEligible || IsOutOfStock) return "\uF023";
                return "\uF3C1";
            }
        }
        /// <summary>
        /// This flag and ShowRedemptionInstructions are mutually exclusive through
        /// RewardIsRedeemable, and both are false while the reward is locked.
        /// </summary>
        public bool ShowQualificationMessage => !RewardIsRedeemable && !IsLocked;
        public bool ShowRedemptionInstructions => RewardIsRedeemable && !IsLocked;
        /// <summary>
        /// Beyond being unlocked and redeemable, the reward must also allow self redemption.
        /// </summary>
        public bool CanRedeem => RewardIsRedeemable && RewardAllowSelfRedemption && !IsLocked;
        public string RewardStatusDisplay
        {
            get
            {
                // Checks run in priority order, so a reward past its limit reads Redeemed even if
                // it is also out of stock.
                if (IsDefault) return string.Empty;
                if (ReachedRewardLimit) return "Redeemed";
                if (IsOutOfStock) return "Out of stock";
                switch(RewardType)
                {
                    case RewardTypes.Points:
                        // Example: a RewardPointValue of 500 gives "Required: 500 points" when not
                        // eligible. When eligible it gives "Cost: 500 points" or "Unlocked: 500
                        // points", depending on RewardIsPointsDeduction.
                        if (!IsPointsEligible) return string.Format("Required: {0} points", RewardPointValue);
                        else return string.Format(RewardIsPointsDeduction ? "Cost: {0} points" : "Unlocked: {0} points", RewardPointValue);
                    case RewardTypes.Percentage:
                        // Example: a RewardPercentageValue of 10 gives "Unlocked: Top 10%" or
                        // "Required: Top 10%".
                        if (IsPercentageEligible) return string.Format("Unlocked: Top {0}%", RewardPercentageValue);
                        else return string.Format("Required: Top {0}%", RewardPercentageValue);
                    case RewardTypes.Rank:
                        // Example: a RewardRankNumber of 5 gives "Unlocked: Top 5" or "Required:
                        // Top 5".
                        if (IsRankEligible) return string.Format("Unlocked: Top {0}", RewardRankNumber);
                        else return string.Format("Required: Top {0}", RewardRankNumber);
                    // Any other reward type shows no status text.
                    default:
                        return string.Empty;
                }
            }
        }
    }
}
