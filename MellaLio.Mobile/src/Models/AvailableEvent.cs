/*
 * Check-in target stored in SQLite, such as an event reached by location or beacon. It holds
 * codes, point values, the attendee and status, and builds the confirmation and points text from
 * Type and PointValue on each read. Id is assigned by the database.
 */
using MellaLio.Mobile.Models.Enums;
using MellaLio.Mobile.Helpers;
using SQLite;

namespace MellaLio.Mobile.Models
{
	public class AvailableEvent
	{
		[AutoIncrement, PrimaryKey]
		public int Id { get; set; }

		public int BeaconNumber { get; set; }

		public string CheckInCode { get; set; }

		public CheckInItemTypes Type { get; set; }

		public CheckInMethods Method { get; set; }

		public string Code { get; set; }

		public string Name { get; set; }

		public string Description { get; set; }
		
		public int PointValue { get; set; }
		
		public int GrayPointValue { get; set; }


        public int AttendeeId { get; set; }

		public CheckInStatus CheckInStatus { get; set; }

		public bool IsClosed { get; set; }

        public DateTime CreatedDate { get; set; }

		public DateTime UpdatedDate { get; set; }


		public bool IsLocationCheckIn => Method == CheckInMethods.Location;

		public bool IsBeaconCheckIn => Method == CheckInMethods.Beacon;

        public bool HasPoints => PointValue > 0;
		
		/// <summary>
		/// A PointValue of 0 or less gives an empty string, 1 gives "1 point", and 5 gives "5
		/// points".
		/// </summary>
		public string? PointValueDisplay
		{
			get
			{
				if (!HasPoints)
				{
					return string.Empty;
				}

                if (PointValue == 1)
                {
                    return $"{PointValue} point";
                }
				
				return $"{PointValue} points";
			}
		}

		/// <summary>
		/// Only Event items get the event-specific prompt; every other type gets the generic one.
		/// </summary>
		public string? CheckInConfirmMessage
		{
			get
			{
				if (Type == CheckInItemTypes.Event)
				{
					return "Do you want to CHECK IN to this event?";
				}

				return "Do you want to CHECK IN?";
			}
		}

		/// <summary>
		/// With PointValue 3 the result is "You can earn 3 points but it will take several minutes
		/// for points to be updated"; with no points it is empty, so the sentence never appears
		/// with a blank count.
		/// </summary>
		public string? EarnedPointsMessage
		{
			get
			{
				if (!HasPoints)
				{
					return string.Empty;
				}

				return "You can earn " + PointValueDisplay + " but it will take several minutes for points to be updated";
			}
		}
    }
}
