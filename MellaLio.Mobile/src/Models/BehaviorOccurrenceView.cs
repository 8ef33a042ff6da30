/*
 * Describes a single recorded behavior occurrence: the behavior's details, its source, any notes
 * and the user profile that created it, formatted for display. The creation time is converted to
 * local time and shown in short date and time form.
 */
using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models
{
    public class BehaviorOccurrenceView
    {
        public int Id { get; set; }
        public int BehaviorId { get; set; }
        public string BehaviorCategoryName { get; set; }
        public string BehaviorCategoryColorCode { get; set; }
        public string BehaviorCode { get; set; }
        public string BehaviorName { get; set; }
        public int BehaviorPointValue { get; set; }
        public int BehaviorGrayPointValue { get; set; }
        public int SourceId { get; set; }
        public string SourceName { get; set; }
        public DateTime OccurrenceDate { get; set; }
        /// <summary>
        /// OccurrenceDateLocal arrives as its own optional value, unlike CreatedDateLocal, which is
        /// computed from CreatedDate.
        /// </summary>
        public DateTime? OccurrenceDateLocal { get; set; }
        public string Notes { get; set; }
        public bool HasNotes => Notes.IsNotNullOrEmpty();

        public string CreatedUserProfileLastName { get; set; }
        public string CreatedUserProfileFirstName { get; set; }
        public string CreatedUserProfileFirstInitialLastName { get; set; }
        /// <summary>
        /// The name is taken as already formatted, with "Added by" placed in front.
        /// </summary>
        public string CreatedUserProfileDisplay => $"Added by {CreatedUserProfileFirstInitialLastName}";

        public DateTime CreatedDate { get; set; }
        /// <summary>
        /// ToLocalTime treats a value of unspecified kind as UTC, so CreatedDate is expected to be
        /// in UTC.
        /// </summary>
        public DateTime CreatedDateLocal => CreatedDate.ToLocalTime();
        public string CreatedDateLocalString => $"{CreatedDateLocal:g}";
    }
}
