/*
 * Describes one date of a flex session within its track, flattening the date's capacity and notes
 * together with the session, track, location and selected-date data. Computed properties report
 * which details, contact fields and location exist, and they format names, dates and capacity for
 * display. They also classify the track's sign-up option and check-in type. The parameterless and
 * date constructors build ordinary entries, while the name constructor builds a placeholder
 * flagged by IsDefault that carries the name as SessionName and the current time as Date.
 */
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models.Enums;
using Color = Microsoft.Maui.Graphics.Color;

namespace MellaLio.Mobile.Models;

public class FlexTrackSessionDateView
{
    public FlexTrackSessionDateView()
    {

    }
    public FlexTrackSessionDateView(DateTime date)
    {
        Date = date;
    }
    public FlexTrackSessionDateView(string name)
    {
        SessionName = name;
        IsDefault = true;
        // The placeholder gets the current local time, so its date displays show today rather than
        // the DateTime default.
        Date = DateTime.Now;
    }


    public bool IsDefault { get; set; }
    public DateTime Date { get; set; }
    public int? CapacityLimitNumber { get; set; }
    public bool DisableSelfSignUp { get; set; }
    public string Notes { get; set; }

    //Session props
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

    //Track props
    public string SessionTrackCode { get; set; }
    public string SessionTrackName { get; set; }
    public string SessionTrackColorCode { get; set; }
    public SignUpOptions SessionTrackSignUpOption { get; set; }
    public int SessionTrackDailySignUpLimit { get; set; }
    public bool SessionTrackAllowSelfSignUpCancel { get; set; }
    public CheckInTypes SessionTrackCheckInType { get; set; }

    //Session Location Props
    public string SessionLocationName { get; set; }
    public string SessionLocationDescription { get; set; }
    public decimal SessionLocationLatitude { get; set; }
    public decimal SessionLocationLongitude { get; set; }
    public int SessionLocationRadius { get; set; }
    public bool SessionLocationHasCoordinates { get; set; }
    public string SessionLocationTimeZone { get; set; }

    //Selected Date Props
    public DateTime SessionSelectedDateDate { get; set; }
    public int? SessionSelectedDateCapacityLimitNumber { get; set; }
    public bool SessionSelectedDateDisableSelfSignUp { get; set; }
    public string SessionSelectedDateNotes { get; set; }

    /// <summary>
    /// Each contact flag tests for a non-empty value, and any one of them is enough for
    /// IsContactAvailable.
    /// </summary>
    public bool HasContactName => SessionContactName.IsNotNullOrEmpty();
    public bool HasContactEmailAddress => SessionContactEmailAddress.IsNotNullOrEmpty();
    public bool HasContactPhoneNumber => SessionContactPhoneNumber.IsNotNullOrEmpty();
    public bool IsContactAvailable => HasContactName || HasContactEmailAddress || HasContactPhoneNumber;
    /// <summary>
    /// HasDetails looks at this date's Notes and HasSelectedDetails at the selected-date notes, and
    /// both also count a description or a link.
    /// </summary>
    public bool HasDetails => HasNotes || HasSessionDescription || HasSessionLink;
    public bool HasSelectedDetails => HasSelectedDateNotes || HasSessionDescription || HasSessionLink;
    public bool HasNotes => Notes.IsNotNullOrEmpty();
    public bool HasSelectedDateNotes => SessionSelectedDateNotes.IsNotNullOrEmpty();
    public bool HasSessionLink => SessionLink.IsNotNullOrEmpty();
    public string SessionLinkDisplay => SessionLink.Truncate(45);
    public bool HasSessionImage => SessionImageFileName.IsNotNullOrEmpty();
    public bool HasSessionDescription => SessionDescription.IsNotNullOrEmpty();
    public string SessionImageUri => HasSessionImage ? AppConstants.ImagesBaseUri + SessionImageFileName : string.Empty;
    public bool HasLocationText => SessionLocationText.IsNotNullOrEmpty();
    public bool HasLocation => HasLocationText || HasSchoolLocation;
    public string LocationTextDisplay => HasLocationText ? SessionLocationText : "-";
    /// <summary>
    /// Free location text takes precedence over the named school location, and with neither the
    /// result is empty, not "-".
    /// </summary>
    public string LocationDisplay
    {
        get
        {
            if (HasLocationText)
                return LocationTextDisplay;
            if (HasSchoolLocation)
                return SessionLocationName;
            return string.Empty;
        }
    }
    public bool HasSchoolLocation => SessionLocationName.IsNotNullOrEmpty();
    public bool HasCapacityLimitNumber => CapacityLimitNumber.HasValue;
    /// <summary>
    /// A null limit reads "unlimited", and otherwise the number itself is shown, such as "25".
    /// </summary>
    public string CapacityLimitNumberDisplay => !HasCapacityLimitNumber ? "unlimited" : CapacityLimitNumber.Value.ToString();
    /// <summary>
    /// Adds the track in parentheses when it has a name, so session "Robotics" in track "STEM"
    /// shows "Robotics (STEM)".
    /// </summary>
    public string NameTrackDisplay => SessionTrackName.IsNotNullOrEmpty() ? SessionName + " (" + SessionTrackName + ")" : SessionName;
    public string DateDisplay => Date.IsNotNull() ? Date.Date.ToShortDateString() : "No date";
    /// <summary>
    /// Gives the weekday name and then the short date, as in "Friday - " followed by the date in
    /// the current culture's format.
    /// </summary>
    public string DayDateDisplay => Date.IsNotNull() ? Date.DayOfWeek.ToString() + " - " + Date.Date.ToShortDateString() : "No date";
    /// <summary>
    /// These four flags each compare the track's sign-up option or check-in type against a single
    /// enum value, so any other value leaves both flags of its pair false.
    /// </summary>
    public bool IsSingleDateSignUp => SessionTrackSignUpOption == SignUpOptions.SingleDate;
    public bool IsAllDatesSignUp => SessionTrackSignUpOption == SignUpOptions.AllDates; 
    public bool IsTrackCheckInOnly => SessionTrackCheckInType == CheckInTypes.CheckInOnly;
    public bool IsTrackCheckInOut => SessionTrackCheckInType == CheckInTypes.CheckInOut;
    /// <summary>
    /// Sets the text colour from the track colour: each channel runs from 0 to 1, and a sum below
    /// 2.7 gives white. For example, a dark blue track colour summing to 0.5 gets white, while a
    /// pale yellow near 2.8 gets black.
    /// </summary>
    public string FontColor
    {
        get
        {
            Color color = Color.FromArgb(SessionTrackColorCode);
            double brightness = color.Red + color.Green + color.Blue;
            return brightness < 2.7 ? "#FFFFFF" : "#000000";
        }
    }
}
