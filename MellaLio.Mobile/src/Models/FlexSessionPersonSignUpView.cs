/*
 * Flattens one existing or possible sign-up of a person to a flex session. It carries the
 * sign-up's own fields, the session, track, location and selected-date data, and who created and
 * last changed the sign-up. Computed properties derive display strings and location and detail
 * flags, and they treat the person as signed up when Id is positive. Nothing here checks capacity
 * or limits, and the name constructor builds a placeholder row flagged by IsDefault with its text
 * in DefaultDisplay.
 */
using Microsoft.Maui.Graphics;


using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models.Enums;

namespace MellaLio.Mobile.Models;

public class FlexSessionPersonSignUpView 
{
    public FlexSessionPersonSignUpView() { }
    public FlexSessionPersonSignUpView(string name)
    {
        DefaultDisplay = name;
        IsDefault = true;
    }

    public bool IsValidSignUpTime { get; set; }
    public bool IsDefault { get; set; }
    public string DefaultDisplay { get; set; }
    public int Id { get; set; }
    public FlexSessionSignUpTypes Type { get; set; }
    public string SelectedDateNotes { get; set; }
    public DateTime SignUpDate { get; set; }
    public string Notes { get; set; }
    public bool AllowCancel { get; set; }
    public bool IsLocked { get; set; }
    public string LockedReason { get; set; }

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

    //created by props
    public int CreatedUserProfileId { get; set; }
    public string CreatedUserProfileLastName { get; set; }
    public string CreatedUserProfileFirstName { get; set; }
    public DateTime CreatedDate { get; set; }
    public DateTime? CreatedDateLocal { get; set; }

    //modified by props
    public int UpdatedUserProfileId { get; set; }
    public string UpdatedUserProfileLastName { get; set; }
    public string UpdatedUserProfileFirstName { get; set; }
    public DateTime UpdatedDate { get; set; }
    public DateTime? UpdatedDateLocal { get; set; }


    /// <summary>
    /// Shows only the date part in the current culture's short date format, while
    /// SignUpDateDayDisplay puts the weekday name in front, as in "Monday - " followed by the date.
    /// </summary>
    public string DateDisplay => SignUpDate.IsNotNull() ? SignUpDate.Date.ToShortDateString() : "No date";
    public string SignUpDateDayDisplay => $"{SignUpDate.DayOfWeek} - {SignUpDate.ToShortDateString()}";
    /// <summary>
    /// Uses the same contrast rule as the other views: a channel sum below 2.7 out of a possible 3
    /// gives white text. So a pure red track colour (sum 1) gets white, and white (sum 3) gets
    /// black.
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
    public bool HasDetails => HasNotes || HasSessionDescription || HasSessionLink;
    /// <summary>
    /// Differs from HasDetails only in using SelectedDateNotes instead of the sign-up's own Notes.
    /// </summary>
    public bool HasSelectedDetails => HasSessionDateNotes || HasSessionDescription || HasSessionLink;
    public bool HasLocationText => SessionLocationText.IsNotNullOrEmpty();
    public bool HasLocation => HasLocationText || HasSchoolLocation;
    public string LocationTextDisplay => HasLocationText ? SessionLocationText : "-";
    /// <summary>
    /// Uses the free text first, then the named school location, and otherwise returns empty.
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
    public string SessionLinkDisplay => SessionLink.Truncate(45);
    public string SessionImageUri => HasSessionImage ? AppConstants.ImagesBaseUri + SessionImageFileName : string.Empty;
    public bool HasNotes => Notes.IsNotNullOrEmpty();
    public bool HasSessionDateNotes => SelectedDateNotes.IsNotNullOrEmpty();
    public bool HasSessionLink => SessionLink.IsNotNullOrEmpty();
    public bool HasSessionImage => SessionImageFileName.IsNotNullOrEmpty();
    public bool HasSessionDescription => SessionDescription.IsNotNullOrEmpty();

    public string CreatedUserFirstName => CreatedUserProfileFirstName.IsNotNullOrEmpty() ? CreatedUserProfileFirstName : "Unknown";
    public string CreatedUserLastName => CreatedUserProfileLastName.IsNotNullOrEmpty() ? CreatedUserProfileLastName : "Unknown";
    /// <summary>
    /// FirstOrDefault takes the first character of the name. Because of the "Unknown" fallbacks, a
    /// missing first name yields "U. " before the last name, and a missing last name ends the
    /// result with "Unknown".
    /// </summary>
    public string CreatedUserProfileFirstInitialLastName => CreatedUserFirstName.FirstOrDefault() + ". " + CreatedUserLastName;

    public bool IsSignedUp => Id > 0;
    public bool IsNotSignedUp => !IsSignedUp;
    /// <summary>
    /// CanSignUp is just the negation of IsSignedUp. So the checks below that combine the two, in
    /// SignUpIcon, SignUpColor and CanSelect, hold for every instance and always give the check
    /// icon, the green colour and a selectable row.
    /// </summary>
    public bool CanSignUp => IsNotSignedUp;
    /// <summary>
    /// Self sign-ups read "Signed Up", and other types credit the creator by initial and last name,
    /// using the "Unknown" fallbacks above.
    /// </summary>
    public string IsSignedUpLabel => Type == FlexSessionSignUpTypes.SelfSignUp ? "Signed Up" : "Assigned by " + CreatedUserProfileFirstInitialLastName;
    public string SignUpIcon => IsSignedUp || CanSignUp ? FontAwesomeProSolidIcons.circleCheck : "⚠";
    public string SignUpColor => IsSignedUp || CanSignUp ? ResourceHelper.FindResource<Color>("DarkGreenColor").ToHexString() : ResourceHelper.FindResource<Color>("DarkRedColor").ToHexString();
    /// <summary>
    /// Only a positive Id counts as signed up, so a record with Id 0 shows "Sign up available".
    /// </summary>
    public string SignUpMessage => IsSignedUp ? "Already signed up" : "Sign up available";
    public bool CanSelect => IsSignedUp || CanSignUp;
}
