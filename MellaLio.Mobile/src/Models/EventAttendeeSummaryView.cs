/*
 * Turns one event attendance record into display strings for a summary row. The detail part is the
 * date for one-off events and a check-in count for repeating ones. When the event carries any
 * point value, a points part is built from the per-check-in and per-guest values. SummaryDisplay
 * joins the two parts, and IsDefault blanks the detail part.
 */
namespace MellaLio.Mobile.Models;

public class EventAttendeeSummaryView
{
    public string EventCode { get; set; }
    public EventTypes EventType { get; set; }
    public string EventName { get; set; }
    public string EventDescription { get; set; }
    public string EventImageFileName { get; set; }
    public DateTime EventDate { get; set; }
    public int EventPointValue { get; set; }
    public int EventGuestPointValue { get; set; }

    public bool EventIsRepeating => EventType == EventTypes.Repeating;
    public string EventDateString => $"{EventDate:d}";

    public int EventSchoolYearId { get; set; }
    public string EventSchoolYearName { get; set; }

    public bool IsDefault { get; set; }
    public int NumberOfCheckIns { get; set; }
    public int NumberOfGuests { get; set; }

    public bool HasPointValue => EventPointValue > 0 || EventGuestPointValue > 0;
    /// <summary>
    /// Points scale with attendance, so a value of 2 with 3 check-ins yields 6.
    /// </summary>
    public int PointsEarned => EventPointValue * NumberOfCheckIns;
    public int GuestPointsEarned => EventGuestPointValue * NumberOfGuests;

    public string PointsEarnedDisplay
    {
        get
        {
            if (!HasPointValue)
                return string.Empty;

            // Both phrases are built up front and the checks below pick one or join them. For
            // example, a 5-point event with 2 check-ins and a 1-point guest value with 1 guest
            // gives "10 points earned, 1 guest point earned".
            var pointsDisplay = PointsEarned == 1 ? "1 point earned" : $"{PointsEarned} points earned";
            var guestPointsDisplay = GuestPointsEarned == 1 ? "1 guest point earned" : $"{GuestPointsEarned} guest points earned";

            if (EventPointValue > 0 && EventGuestPointValue == 0)
                return pointsDisplay;
            else if (EventGuestPointValue > 0 && EventPointValue == 0)
                return guestPointsDisplay;
            else
                return pointsDisplay + ", " + guestPointsDisplay;
        }
    }
    public string NumberOfCheckInsDisplay
    {
        get
        {
            if (IsDefault)
                return string.Empty;

            return $"{NumberOfCheckIns}x";
        }
    }
    public string DetailDisplay
    {
        get
        {
            if (IsDefault)
                return string.Empty;

            // One-off events show their short date, while repeating events show how many times the
            // attendee checked in, such as "3x".
            if (!EventIsRepeating)
                return EventDateString;

            return NumberOfCheckInsDisplay;
        }
    }
    public string SummaryDisplay
    {
        get
        {
            if (HasPointValue)
                return DetailDisplay + " - " + PointsEarnedDisplay;

            return DetailDisplay;
        }
    }
}
