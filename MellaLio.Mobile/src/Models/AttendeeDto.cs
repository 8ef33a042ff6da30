/*
 * Check-in response from a server call, carrying both the plain and the local arrival and
 * departure times plus a CheckInResults outcome. Each read-only flag compares Result with a single
 * CheckInResults value, so a view can bind to one outcome directly.
 */
using MellaLio.Mobile.Models.Enums;

namespace MellaLio.Mobile.Models
{
	public class AttendeeDto
	{
		public CheckInResults Result { get; set; }

		public int AttendeeId { get; set; }

		public string? EventCode { get; set; }   

		public DateTime ArrivedDate { get; set; }

		public DateTime ArrivedDateLocal { get; set; }

		/// <summary>
		/// The departure times are nullable and stay null until a departure is recorded.
		/// </summary>
		public DateTime? DepartedDate { get; set; }

		public DateTime? DepartedDateLocal { get; set; }

		public int SourceId { get; set; }


		public bool IsAdded => Result == Models.Enums.CheckInResults.CheckedIn;

		public bool IsAlreadyCheckedIn => Result == Models.Enums.CheckInResults.AlreadyCheckedIn;

		public bool IsAlreadyCheckedOut => Result == Models.Enums.CheckInResults.AlreadyCheckedOut;

		public bool IsNotTicketed => Result == Models.Enums.CheckInResults.NotTicketed;

		public bool AtLimit => Result == Models.Enums.CheckInResults.LimitReached;
   
		public bool NoPrivileges => Result == Models.Enums.CheckInResults.NotEligible;
    }
}
