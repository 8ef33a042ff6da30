/*
 * Models a time window in which an event can be checked into, using the method given by Type
 * (code, beacon, location or QR code) and an optional beacon and location. Derived properties
 * classify the schedule and test whether the current UTC time falls between StartTime and EndTime.
 * They also give zero coordinates and radius when no location is set, and CheckInItem copies those
 * values.
 */
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models.Enums;

namespace MellaLio.Mobile.Models.Api
{
    public class EventCheckInSchedule
    {
        public EventCheckInSchedule()
        {
        }

        public EventCheckInSchedule(int id)
        {
            Id = id;
        }

        public int Id { get; set; }
        public Event Event { get; set; }
        public CheckInScheduleTypes Type { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime? StartTimeLocal { get; set; }
        public DateTime EndTime { get; set; }
        public DateTime? EndTimeLocal { get; set; }
        public string Code { get; set; }
        public SchoolBeacon Beacon { get; set; }
        public SchoolLocation Location { get; set; }
        public bool ConfirmLocation { get; set; }
        public UserProfile CreatedUserProfile { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime? CreatedDateLocal { get; set; }
        public UserProfile UpdatedUserProfile { get; set; }
        public DateTime UpdatedDate { get; set; }
        public DateTime? UpdatedDateLocal { get; set; }
        public bool IsCheckInCodeSchedule => Type == CheckInScheduleTypes.Code;
        public bool IsCheckInCodeScheduleWithLocation => IsCheckInCodeSchedule && ConfirmLocation;
        public bool IsBeaconSchedule => Type == CheckInScheduleTypes.Beacon;
        public bool IsLocationSchedule => Type == CheckInScheduleTypes.Location;
        public bool IsQrCodeSchedule => Type == CheckInScheduleTypes.QrCode;
        public bool IsQrCodeScheduleWithLocation => IsQrCodeSchedule && ConfirmLocation;
        /// <summary>
        /// Inclusive at both ends. It compares UtcNow directly with StartTime and EndTime, so those
        /// values must be UTC for the result to hold. UtcNow is read twice.
        /// </summary>
        public bool IsActive => DateTime.UtcNow >= StartTime && DateTime.UtcNow <= EndTime;
        public bool HasBeacon => Beacon.IsNotNull();
        public bool HasLocation => Location.IsNotNull();
        public decimal LocationLatitude => HasLocation ? Location.Latitude : decimal.Zero;
        public decimal LocationLongitude => HasLocation ? Location.Longitude : decimal.Zero;
        public int LocationRadius => HasLocation ? Location.Radius : 0;
        /// <summary>
        /// Length of the local window in minutes; for example, 09:00 to 10:30 gives 90. Returns 0
        /// when either local time is missing.
        /// </summary>
        public double TotalMinutes
        {
            get
            {
                if (StartTimeLocal.HasValue && EndTimeLocal.HasValue)
                    return EndTimeLocal.Value.Subtract(StartTimeLocal.Value).TotalMinutes;
                return default;
            }
        }
    }
}
