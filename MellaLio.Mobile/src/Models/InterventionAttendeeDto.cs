/*
 * Server response for an intervention check-in. It carries both plain and local arrival and
 * departure times, the intervention code and name, and a CheckInResults outcome whose values are
 * exposed through single-comparison bool properties.
 */
using MellaLio.Mobile.Models.Enums;

namespace MellaLio.Mobile.Models
{
    public class InterventionAttendeeDto
    {
        public CheckInResults Result { get; set; }

        public int Id { get; set; }

        public string InterventionCode { get; set; }

        public string InterventionName { get; set; }

        public DateTime ArrivedDate { get; set; }

        public DateTime ArrivedDateLocal { get; set; }

        public DateTime? DepartedDate { get; set; }

        public DateTime? DepartedDateLocal { get; set; }

        public int SourceId { get; set; }


        /// <summary>
        /// Each flag tests exactly one CheckInResults value; results not listed here, such as
        /// NotTicketed, have no shortcut on this type.
        /// </summary>
        public bool IsAdded => Result == Models.Enums.CheckInResults.CheckedIn;

        public bool IsAlreadyCheckedIn => Result == Models.Enums.CheckInResults.AlreadyCheckedIn;

        public bool IsAlreadyCheckedOut => Result == Models.Enums.CheckInResults.AlreadyCheckedOut;

        public bool IsNotEligible => Result == Models.Enums.CheckInResults.NotEligible;

        public bool AtLimit => Result == Models.Enums.CheckInResults.LimitReached;
    }
}
