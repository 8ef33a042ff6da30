/*
 * A CheckInItem for events, built from a CheckInSchedule. It copies the same event and location
 * fields as CheckInItem's EventCheckInSchedule constructor. CheckInType and AllowUnlimitedCheckIns
 * stay at their defaults.
 */
namespace MellaLio.Mobile.Models.Api
{
    public class EventCheckInItem : CheckInItem
    {
        public EventCheckInItem()
        {
        }

        public EventCheckInItem(CheckInSchedule schedule)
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
    }
}
