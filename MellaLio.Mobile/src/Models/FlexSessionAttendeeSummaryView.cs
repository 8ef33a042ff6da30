/*
 * Flat data holder for one attendee's summary on a flex session. It carries a check-in count, an
 * optional total elapsed time, and copies of the session, track, location, selected-date and
 * person fields, laid out side by side instead of as nested objects. The only logic is
 * NumberOfCheckInsDisplay, which shows the count followed by "x" (3 becomes "3x") and is blank for
 * a default row.
 */
using MellaLio.Mobile.Models.Enums;

namespace MellaLio.Mobile.Models;

public class FlexSessionAttendeeSummaryView
{
    /// <summary>
    /// Marks a placeholder row. When it is true, NumberOfCheckInsDisplay returns an empty string
    /// instead of the count.
    /// </summary>
    public bool IsDefault { get; set; }
    public int NumberOfCheckIns { get; set; }
    /// <summary>
    /// Nullable, so a summary can carry no elapsed time at all. Readers must check HasValue before
    /// using it.
    /// </summary>
    public TimeSpan? TotalElapsedTime { get; set; }

    //Session
    public int SessionId { get; set; }
    public string SessionCode { get; set; }
    public string SessionName { get; set; }
    public string SessionDescription { get; set; }
    public string SessionImageFileName { get; set; }
    public string SessionLink { get; set; }
    public string SessionContactName { get; set; }
    public string SessionContactPhoneNumber { get; set; }
    public string SessionContactEmailAddress { get; set; }
    public string SessionLocationText { get; set; }
    public bool SessionRestrictToClassEnrollment { get; set; }

    //Session Track
    public string SessionTrackCode { get; set; }
    public string SessionTrackName { get; set; }
    public string SessionTrackColorCode { get; set; }
    public SignUpOptions SessionTrackSignUpOption { get; set; }
    public int SessionTrackDailySignUpLimit { get; set; }
    public bool SessionTrackAllowSelfSignUpCancel { get; set; }
    public CheckInTypes SessionTrackCheckInType { get; set; }

    //Session Location
    public string SessionLocationName { get; set; }
    public string SessionLocationDescription { get; set; }
    /// <summary>
    /// Coordinates are decimal rather than double, so they keep the exact digits they were given.
    /// </summary>
    public decimal SessionLocationLatitude { get; set; }
    public decimal SessionLocationLongitude { get; set; }
    public int SessionLocationRadius { get; set; }
    public bool SessionLocationHasCoordinates { get; set; }
    public string SessionLocationTimeZone { get; set; }

    //Session Selected Date
    public DateTime SessionSelectedDateDate { get; set; }
    /// <summary>
    /// A null value means no capacity limit number was supplied for the selected date, which is not
    /// the same as a limit of zero.
    /// </summary>
    public int? SessionSelectedDateCapacityLimitNumber { get; set; }
    public bool SessionSelectedDateDisableSelfSignUp { get; set; }
    public string SessionSelectedDateNotes { get; set; }

    //Person
    public int PersonId { get; set; }
    public string PersonNumber { get; set; }
    public string PersonLastName { get; set; }
    public string PersonFirstName { get; set; }

    //Computed Properties
    public string NumberOfCheckInsDisplay => IsDefault ? string.Empty : $"{NumberOfCheckIns}x";
}
