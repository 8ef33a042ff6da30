/*
 * Describes one activity sign-up, with its activity, its source and its participant flag. It also
 * adds local-time and short-date text for display.
 */
namespace MellaLio.Mobile.Models
{
    public class ActivitySignUpView
    {
        public int Id { get; set; }
        public ActivityView Activity { get; set; }
        public DataSourceView Source { get; set; }
        public bool IsParticipant { get; set; }
        public DateTime CreatedDate { get; set; }
        public bool IsDefault { get; set; }

        /// <summary>
        /// ToLocalTime treats a value of unspecified kind as UTC, so CreatedDate is expected to be
        /// in UTC.
        /// </summary>
        public DateTime CreatedDateLocal => CreatedDate.ToLocalTime();
        public string CreatedDateLocalString => $"{CreatedDateLocal:d}";
        /// <summary>
        /// Cancelling is offered only while the sign-up is not marked as a participation.
        /// </summary>
        public bool AllowCancel => !IsParticipant;
    }
}
