/*
 * Describes an emergency or drill, with its check-in options, an optional message for students and
 * its start time.
 */
using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models
{
    public class EmergencyView
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool EnableCheckInStatus { get; set; }
        public bool AllowSelfCheckIn { get; set; }
        public DateTime StartDateTime { get; set; }
        public bool IsDrill { get; set; }
        public string StudentMessage { get; set; }

        public bool HasStudentMessage => StudentMessage.IsNotNullOrEmpty();

        /// <summary>
        /// ToLocalTime treats a value of unspecified kind as UTC, so StartDateTime is expected to
        /// be in UTC.
        /// </summary>
        public DateTime StartDateTimeLocal => StartDateTime.ToLocalTime();
        /// <summary>
        /// Reads as "Started" followed by the local start time in short date and time form.
        /// </summary>
        public string StartDateTimeLocalDisplay => $"Started {StartDateTimeLocal:g}";
    }
}
