/*
 * A CheckInItem for interventions, built from a CheckInSchedule. Like CheckInItem's
 * InterventionCheckInSchedule constructor, it copies code, name, description, points and location
 * but no gray points. GrayPointValue, CheckInType and AllowUnlimitedCheckIns stay at their
 * defaults.
 */
namespace MellaLio.Mobile.Models.Api
{
    public class InterventionCheckInItem : CheckInItem
    {
        public InterventionCheckInItem()
        {
        }

        public InterventionCheckInItem(CheckInSchedule schedule)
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
    }
}
