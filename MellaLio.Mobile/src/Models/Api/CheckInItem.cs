/*
 * Flattens what the app needs to show and perform a check-in into one object: item type, code,
 * name, description, points, check-in mode and location rules. Items are built either from
 * explicit values or from an event or intervention schedule, which supplies its flattened location
 * data. CanCheckOut is true only when CheckInType is CheckInTypes.CheckInOut.
 */
using MellaLio.Mobile.Models.Enums;

namespace MellaLio.Mobile.Models.Api
{
    public class CheckInItem
    {
        public CheckInItem()
        {   
        }

        /// <summary>
        /// Leaves GrayPointValue at 0 and all location settings off. Use the next overload to set
        /// gray points.
        /// </summary>
        public CheckInItem(CheckInItemTypes type, string code, string name, string description, int pointValue, CheckInTypes checkInType)
        {
            Type = type;
            Code = code;
            Name = name;
            Description = description;
            PointValue = pointValue;
            CheckInType = checkInType;
        }

        public CheckInItem(CheckInItemTypes type, string code, string name, string description, int pointValue, int grayPointValue, CheckInTypes checkInType)
        {
            Type = type;
            Code = code;
            Name = name;
            Description = description;
            PointValue = pointValue;
            GrayPointValue = grayPointValue;
            CheckInType = checkInType;
        }

        /// <summary>
        /// Copies the event's fields and the schedule's location. CheckInType stays at its enum
        /// default and AllowUnlimitedCheckIns at false. A null schedule or schedule.Event throws
        /// NullReferenceException.
        /// </summary>
        public CheckInItem(EventCheckInSchedule schedule)
        {
            Type = CheckInItemTypes.Event;
            Code = schedule.Event.Code;
            Name = schedule.Event.Name;
            Description = schedule.Event.Description;
            PointValue = schedule.Event.PointValue;
            GrayPointValue = schedule.Event.GrayPointValue;
            ConfirmLocation = schedule.ConfirmLocation;
            LocationLatitude = schedule.LocationLatitude;
            LocationLongitude = schedule.LocationLongitude;
            LocationRadius = schedule.LocationRadius;
        }

        /// <summary>
        /// Works like the event overload, except that no gray point value is copied, so
        /// GrayPointValue stays 0.
        /// </summary>
        public CheckInItem(InterventionCheckInSchedule schedule)
        {
            Type = CheckInItemTypes.Intervention;
            Code = schedule.Intervention.Code;
            Name = schedule.Intervention.Name;
            Description = schedule.Intervention.Description;
            PointValue = schedule.Intervention.PointValue;
            ConfirmLocation = schedule.ConfirmLocation;
            LocationLatitude = schedule.LocationLatitude;
            LocationLongitude = schedule.LocationLongitude;
            LocationRadius = schedule.LocationRadius;
        }

        public CheckInItemTypes Type { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int PointValue { get; set; }
        public int GrayPointValue { get; set; }
        public CheckInTypes CheckInType { get; set; }
        public bool AllowUnlimitedCheckIns { get; set; }
        public bool ConfirmLocation { get; set; }
        public decimal LocationLatitude { get; set; }
        public decimal LocationLongitude { get; set; }
        /// <summary>
        /// Radius around LocationLatitude and LocationLongitude. It is 0 when the schedule had no
        /// location.
        /// </summary>
        public int LocationRadius { get; set; }
        public bool CanCheckOut => CheckInType == CheckInTypes.CheckInOut;
    }
}
