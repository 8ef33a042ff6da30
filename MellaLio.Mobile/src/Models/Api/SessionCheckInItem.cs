/*
 * A CheckInItem for flex sessions, built from a CheckInSchedule's Session and location data.
 * Unlike the event and intervention items, it copies no point values, so PointValue and
 * GrayPointValue stay 0.
 */
namespace MellaLio.Mobile.Models.Api
{
    public class SessionCheckInItem : CheckInItem
    {
        public SessionCheckInItem()
        {   
        }

        public SessionCheckInItem(CheckInSchedule schedule)
        {
            Type = CheckInItemTypes.FlexSession;
            Code = schedule.Session.Code;
            Name = schedule.Session.Name;
            Description = schedule.Session.Description;
            ConfirmLocation = schedule.ConfirmLocation;
            LocationLatitude = schedule.LocationLatitude;
            LocationLongitude = schedule.LocationLongitude;
            LocationRadius = schedule.LocationRadius;
        }
    }
}
