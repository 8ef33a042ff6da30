/*
 * Wraps one past reward redemption and derives the text, icon and cancel flag a redemption list
 * binds to. DetailDisplay builds on TotalPointsRedeemed and RedemptionDateLocalDisplay. IsDefault
 * blanks the detail text and forces the received-style icon.
 */
using System;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models.Enums;

namespace MellaLio.Mobile.Models
{
    public class PersonRewardRedemptionView
    {
        public int Id { get; set; }
        public string RewardName { get; set; }
        public string RewardImageFileName { get; set; }
        public string RewardLink { get; set; }
        public bool RewardAllowSelfRedemptionCancel { get; set; }
        public string RewardRedemptionInstructions { get; set; }
        public int Quantity { get; set; }
        public int PointsRedeemed { get; set; }
        public DateTime RedemptionDate { get; set; }
        public bool Received { get; set; }
        public bool IsDefault { get; set; }
        public bool HasImage => RewardImageFileName.IsNotNullOrEmpty();
        public string ImageUri
        {
            get
            {
                if (HasImage) return AppConstants.ImagesBaseUri + RewardImageFileName;
                else return string.Empty;
            }
        }
        public string Icon
        {
            get
            {
                // Only a non-default redemption that is not yet received gets the first glyph;
                // default and received ones share the second.
                if (!IsDefault && !Received) return "\uE1D4";
                return "\uF06B";
            }
        }
        public bool HasLink => RewardLink.IsNotNullOrEmpty();
        public string LinkDisplay => RewardLink.Truncate(45);
        /// <summary>
        /// Example: a Quantity of 2 at 150 points each gives 300.
        /// </summary>
        public int TotalPointsRedeemed => Quantity * PointsRedeemed;
        /// <summary>
        /// Converts the stored time to local, then formats it with the current culture's short date
        /// pattern "d".
        /// </summary>
        public string RedemptionDateLocalDisplay => RedemptionDate.ToLocalTime().ToString("d");
        public string DetailDisplay
        {
            get
            {
                if (IsDefault) return string.Empty;
                // Zero points switches to a date-only message, so a free reward never reads
                // "Redeemed 0 points".
                if (PointsRedeemed == 0) return string.Format("Redeemed on {0}", RedemptionDateLocalDisplay);
                else return string.Format("Redeemed {0} points on {1}", TotalPointsRedeemed, RedemptionDateLocalDisplay);
            }
        }
        public bool HasRedemptionInstructions => RewardRedemptionInstructions.IsNotNullOrEmpty();
        public string RedemptionInstructionsDisplay
        {
            get
            {
                if (HasRedemptionInstructions) return RewardRedemptionInstructions;
                // This fallback applies whenever instructions are missing, whatever the reward's
                // redemption settings.
                return "Contact your school to pick up this reward...";
            }
        }
        /// <summary>
        /// Cancelling stops once the item is marked received, even when the reward allows self
        /// cancellation.
        /// </summary>
        public bool CanCancel => RewardAllowSelfRedemptionCancel && !Received;
    }
}
