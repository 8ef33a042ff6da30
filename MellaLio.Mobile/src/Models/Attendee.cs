/*
 * Attendee holds one check-in by local arrival and optional departure time. AttendeeDataResult
 * pairs an AttendeeResults outcome with the matching AvailableEvent, which can be null.
 */
using MellaLio.Mobile.Models.Enums;
using SQLite;

namespace MellaLio.Mobile.Models
{
    public class Attendee
    {
        public int AttendeeId { get; set; }
        public string? EventCode { get; set; }   
        public DateTime ArrivedDateLocal { get; set; }
        public DateTime? DepartedDateLocal { get; set; }
        public int SourceId { get; set; }

        /// <summary>
        /// The "g" format gives the current culture's short date followed by its short time.
        /// </summary>
        public string ArrivedDateLocalString => $"{ArrivedDateLocal:g}";
    }

    public class AttendeeDataResult
    {
		public AttendeeResults Result { get; set; }

		public AvailableEvent? AvailableEvent { get; set; }
    }
}
