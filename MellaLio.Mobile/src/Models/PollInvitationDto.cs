/*
 * Poll invitation sent by token, with delivery and completion flags and their nullable dates.
 */
namespace MellaLio.Mobile.Models
{
    public class PollInvitationDto
    {
        public string InvitationToken { get; set; }

        public string PollName { get; set; }

        public bool IsDelivered { get; set; }

        public DateTime? DeliveredDate { get; set; }

        public bool IsCompleted { get; set; }

        public DateTime? CompletedDate { get; set; }

        /// <summary>
        /// IsValidTo is a DateTime, not a bool, despite its name.
        /// </summary>
        public DateTime IsValidTo { get; set; }
    }
}
