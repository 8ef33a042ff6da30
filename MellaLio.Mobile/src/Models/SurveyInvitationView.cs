/*
 * Holds one survey invitation for a person and derives its status, icon and date text from the
 * completion flag and the validity deadline. IsOpen and IsClosed compare the current UTC time with
 * IsValidTo on every read, so the same object can move from available to expired while on screen.
 * StatusDisplay, Icon and DateDisplay check the states in the same order: available, then
 * completed, then expired.
 */
using System;
using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models
{
    public class SurveyInvitationView
    {
        public string InvitationToken { get; set; }
        public string SurveyName { get; set; }
        public bool IsDelivered { get; set; }
        public DateTime? DeliveredDate { get; set; }
        public bool IsCompleted { get; set; }
        public DateTime? CompletedDate { get; set; }
        public DateTime IsValidTo { get; set; }
        public bool IsDefault { get; set; }
        /// <summary>
        /// The deadline itself still counts as open, and IsClosed is its exact complement.
        /// </summary>
        public bool IsOpen => DateTime.UtcNow <= IsValidTo;
        public bool IsClosed => DateTime.UtcNow > IsValidTo;
        public bool IsAvailable => IsOpen && !IsCompleted;
        /// <summary>
        /// True for an open invitation, and for any completed one even after the deadline.
        /// </summary>
        public bool IsAvailableOrCompleted => IsOpen || IsCompleted;
        public bool IsExpired => IsClosed && !IsCompleted;
        public string StatusDisplay
        {
            get
            {
                if (IsDefault) return string.Empty;
                // A completed survey reads Completed even while still open, because IsAvailable
                // excludes completed ones.
                if (IsAvailable) return "Available";
                if (IsCompleted) return "Completed";
                if (IsExpired) return "Expired";
                return string.Empty;
            }
        }
        public string Icon
        {
            get
            {
                if (IsAvailable) return "\uF0C1";
                if (IsCompleted) return "\uF733";
                if (IsExpired) return "\uF506";
                return "\uF07B";
            }
        }
        public string DateDisplay
        {
            get
            {
                if (IsDefault) return "No surveys available";
                // Each branch converts to local time and formats with the culture's short date
                // pattern.
                if (IsAvailable) return string.Format("Open until {0:d}", IsValidTo.ToLocalTime());
                if (IsCompleted) return string.Format("{0:d}", Convert.ToDateTime(CompletedDate).ToLocalTime());
                if (IsExpired) return string.Format("Closed on {0:d}", IsValidTo.ToLocalTime());
                return string.Empty;
            }
        }
    }
}
