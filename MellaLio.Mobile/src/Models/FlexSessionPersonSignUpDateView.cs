/*
 * Flattens one date of a flex session for a person: the date's own capacity and notes, the
 * session, its track and location, the selected-date settings, and any existing sign-up, all
 * filled in by the caller. Computed properties turn these into availability checks and display
 * strings for a list row. A sign-up counts as present when SignUpId is positive, and capacity only
 * applies when CapacityLimitNumber has a value. The name constructor makes a placeholder row whose
 * text sits in DefaultDisplay.
 */
using Microsoft.Maui.Graphics;

using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models.Enums;
using Color = Microsoft.Maui.Graphics.Color;

namespace MellaLio.Mobile.Models;

public class FlexSessionPersonSignUpDateView
{
    public FlexSessionPersonSignUpDateView()
    {

    }
    /// <summary>
    /// Placeholder rows set IsDefault, which makes CanSelect false whatever the other fields hold.
    /// </summary>
    public FlexSessionPersonSignUpDateView(string name)
    {
        DefaultDisplay = name;
        IsDefault = true;
    }

    public bool IsDefault { get; set; }
    public string DefaultDisplay { get; set; }
    public DateTime Date { get; set; }
    public int NumberOfSignUps { get; set; }
    public int? CapacityLimitNumber { get; set; }
    public bool DisableSelfSignUp { get; set; }
    public string Notes { get; set; }
    public bool SignUpLimitReached { get; set; }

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

    //Sign Up Props
    public int SignUpId { get; set; }
    public FlexSessionSignUpTypes SignUpType { get; set; }
    public string SignUpNotes { get; set; }
    public bool SignUpAllowCancel { get; set; }
    public bool SignUpIsLocked { get; set; }
    public string SignUpLockedReason { get; set; }
    public string SignUpCreatedUserProfileLastName { get; set; }
    public string SignUpCreatedUserProfileFirstName { get; set; }
    public string SignUpCreatedUserProfileFirstInitialLastName { get; set; }
    public DateTime SignUpCreatedDate { get; set; }
    public DateTime? SignUpCreatedDateLocal { get; set; }
    public string SignUpUpdatedUserProfileLastName { get; set; }
    public string SignUpUpdatedUserProfileFirstName { get; set; }
    public string SignUpUpdatedUserProfileFirstInitialLastName { get; set; }
    public DateTime SignUpUpdatedDate { get; set; }
    public DateTime? SignUpUpdatedDateLocal { get; set; }

    public bool HasNotes => Notes.IsNotNullOrEmpty();

    public string DateDisplay => Date.IsNotNull() ? Date.Date.ToShortDateString() : "No date";
    public string DateDayDisplay => $"{Date.DayOfWeek} - {Date.ToShortDateString()}";
    public bool HasLocationText => SessionLocationText.IsNotNullOrEmpty();
    public bool HasLocation => HasLocationText || HasSchoolLocation;
    public string LocationTextDisplay => HasLocationText ? SessionLocationText : "-";
    /// <summary>
    /// Free location text wins over the named school location, and with neither the result is empty
    /// rather than the "-" of LocationTextDisplay.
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
    public bool HasSessionLink => SessionLink.IsNotNullOrEmpty();
    public string SessionImageUri => HasSessionImage ? AppConstants.ImagesBaseUri + SessionImageFileName : string.Empty;
    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, this reads as a reached limit, or a capacity that
    /// is set and full.
    /// </summary>
    public bool IsOverSignUpLimit => SignUpLimitReached || HasCapacityLimit && IsAtCapacity;
    public bool HasCapacityLimit => CapacityLimitNumber.HasValue;
    /// <summary>
    /// A limit of 20 with 12 sign-ups shows "Sign ups: 12 of 20", and no limit shows "Sign ups: 12
    /// of unlimited".
    /// </summary>
    public string CapacityDisplay => !HasCapacityLimit ? $"Sign ups: {NumberOfSignUps} of unlimited" : $"Sign ups: {NumberOfSignUps} of {CapacityLimitNumber.Value}";
    public bool HasSessionDescription => SessionDescription.IsNotNullOrEmpty();
    public bool HasSessionImage => SessionImageFileName.IsNotNullOrEmpty();
    /// <summary>
    /// The date is full when sign-ups equal or exceed the limit, so 20 of 20 counts, and with no
    /// limit this is never true.
    /// </summary>
    public bool IsAtCapacity => HasCapacityLimit && NumberOfSignUps >= CapacityLimitNumber.Value;
    public bool IsSignedUp => SignUpId > 0;
    public bool IsNotSignedUp => !IsSignedUp;
    public bool CanSelect => !IsDefault && (IsSignedUp || CanSignUp);
    /// <summary>
    /// Each blocking condition here matches one branch of SignUpMessage, which reports the first
    /// condition that applies.
    /// </summary>
    public bool CanSignUp => !IsSignedUp && !SignUpLimitReached && !IsAtCapacity && !DisableSelfSignUp;
    /// <summary>
    /// Works like CanSignUp except that SignUpLimitReached is not checked, so a person at their
    /// limit can still qualify here.
    /// </summary>
    public bool CanReplaceSignUp => !IsSignedUp && !IsAtCapacity && !DisableSelfSignUp;
    /// <summary>
    /// Self sign-ups read "Signed Up", and any other type names the creator by first initial and
    /// last name.
    /// </summary>
    public string IsSignedUpLabel => SignUpType == FlexSessionSignUpTypes.SelfSignUp ? "Signed Up" : "Assigned by " + SignUpCreatedUserProfileFirstInitialLastName;
    /// <summary>
    /// The check icon and the green resource colour appear when the person is signed up or may sign
    /// up; otherwise the row shows the warning sign and the red resource colour.
    /// </summary>
    public string SignUpIcon => IsSignedUp || CanSignUp ? FontAwesomeProSolidIcons.circleCheck : "⚠";
    public string SignUpColor => IsSignedUp || CanSignUp ? ResourceHelper.FindResource<Color>("DarkGreenColor").ToHexString() : ResourceHelper.FindResource<Color>("DarkRedColor").ToHexString();
    /// <summary>
    /// The checks run in a fixed order, so when the sign-up limit is reached and the date is also
    /// full, the message is "Sign up limit reached".
    /// </summary>
    public string SignUpMessage
    {
        get
        {
            if (IsSignedUp)
                return "Already signed up";
            if (SignUpLimitReached)
                return "Sign up limit reached";
            if (IsAtCapacity)
                return "At capacity";
            if (DisableSelfSignUp)
                return "Not available";
            return "Sign up available";
        }
    }

    public bool HasDetails => HasNotes || HasSessionDescription || HasSessionLink;
    /// <summary>
    /// Picks readable text over the track colour. The three channels each run from 0 to 1, so their
    /// sum runs from 0 to 3, and only very light colours reaching 2.7 get black text. For example,
    /// mid grey at 0.5 per channel sums to 1.5 and gets white.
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
