/*
 * Display model for one intervention. It holds the intervention's details, optional times,
 * location, contact and the current user's sign-up, plus computed properties that turn these into
 * UI labels. Dates are shown only when sign-ups are managed per date; otherwise the text says all
 * dates apply. Location prefers free text over the school location name, and the time and location
 * merge into one line. Sign-up state comes from whether SignUp is set, and IsDefault overrides the
 * message for placeholder entries.
 */
using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models;

public class InterventionView
{
    public string Code { get; set; }
    public InterventionTypeView Type { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string ImageFileName { get; set; }
    public bool IsRepeating { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime? StartTime { get; set; }
    public DateTime? EndTime { get; set; }
    public string Link { get; set; }
    public ContactView Contact { get; set; }
    
    //Location
    public string LocationText { get; set; }
    public string LocationName { get; set; }
    public decimal LocationLatitude { get; set; }
    public decimal LocationLongitude { get; set; }
    
    public int PointValue { get; set; }
    public bool ManageSignUpByDate { get; set; }
    public bool IsSelfSignUpAvailable { get; set; }
    public bool AllowSelfSignUpCancel { get; set; }
    public InterventionSignUpItemView SignUp { get; set; }
    public string Notes { get; set; }
    public bool IsDefault { get; set; } //internal use
    
    //Computed Properties
    public string DateDisplay => ManageSignUpByDate ? StartDate.ToShortDateString() : "All dates";
    public string NameDateDisplay => ManageSignUpByDate ? Name + " - " + StartDate.ToShortDateString() : Name + " (all dates)";
    public bool HasDescription => Description.IsNotNullOrEmpty();
    public bool HasLink => Link.IsNotNullOrEmpty();
    public string LinkDisplay => Link.Truncate(45);
    public bool HasLocationText => LocationText.IsNotNullOrEmpty();
    public bool HasSchoolLocation => LocationName.IsNotNullOrEmpty();
    public bool HasLocation => HasLocationText || HasSchoolLocation;
    public string LocationDisplay => HasLocationText ? LocationText : 
        (HasSchoolLocation ? LocationName : string.Empty);
    public string LocationShortDisplay => LocationDisplay.Truncate(18);
    public bool HasImage => ImageFileName.IsNotNullOrEmpty();
    public string ImageUri => HasImage ? AppConstants.ImagesBaseUri + ImageFileName : string.Empty;
    public bool HasPointValue => PointValue > 0;
    public bool IsOneTime => !IsRepeating;
    /// <summary>
    /// Only repeating interventions report a repeating time, so a one-time intervention returns
    /// false even when StartTime is set.
    /// </summary>
    public bool HasRepeatingTime => IsRepeating ? StartTime.HasValue : false;
    public string DateString => $"{StartDate:d}";
    public string DayString => StartDate.ToString("dddd, MMMM dd");
    public bool HasStartTime => StartTime.HasValue;
    public bool HasEndTime => EndTime.HasValue;
    public string StartTimeDisplay => HasStartTime ? $"{StartTime.Value:t}" : string.Empty;
    public string EndTimeDisplay => HasEndTime ? $"{EndTime.Value:t}" : string.Empty;
    /// <summary>
    /// A start of 9:00 and an end of 9:45 give "9:00 AM - 9:45 AM" under en-US. With no start time
    /// the result is empty even if an end time exists.
    /// </summary>
    public string TimeDisplay => HasStartTime ? (HasEndTime ? StartTimeDisplay + " - " + EndTimeDisplay : StartTimeDisplay) : string.Empty;
    /// <summary>
    /// Picks the richest available form. In order, these are the time plus the shortened location
    /// in parentheses, the time alone, the full location alone, or an empty string.
    /// </summary>
    public string TimeLocationDisplay => HasStartTime && HasLocation ? TimeDisplay + " (" + LocationShortDisplay + ")"
        : (HasStartTime ? TimeDisplay : (HasLocation ? LocationDisplay : string.Empty));
    public string PointValueDisplay => PointValue == 1 ? "1 point" : $"{PointValue} points";
    /// <summary>
    /// Requires a contact object with at least one of a name, email address or phone number.
    /// </summary>
    public bool IsContactAvailable => Contact.IsNotNull() && (Contact.HasName || Contact.HasEmailAddress || Contact.HasPhoneNumber);
    public bool IsSignedUp => SignUp.IsNotNull();
    /// <summary>
    /// Empty when there is no sign-up. A self sign-up reads "Signed Up", and any other type names
    /// the creator.
    /// </summary>
    public string IsSignedUpLabel => !IsSignedUp
        ? string.Empty
        : (SignUp.Type == InterventionSignUpTypes.SelfSignUp
            ? "Signed Up"
            : "Assigned by " + SignUp.CreatedUserProfileFirstInitialLastName);
    /// <summary>
    /// Shows the check icon when the user is signed up, self sign-up is open, or sign-up is managed
    /// by date; otherwise it shows "×".
    /// </summary>
    public string SignUpIcon => IsSignedUp || IsSelfSignUpAvailable || ManageSignUpByDate ? "\U0000f058" : "×";
    /// <summary>
    /// The order of checks matters. IsDefault wins over everything, then per-date management, then
    /// an existing sign-up, then self sign-up availability.
    /// </summary>
    public string SignUpMessage => IsDefault ? "No sign ups available"
        : (ManageSignUpByDate ? "View sign ups by date" 
        : (IsSignedUp ? "Already signed up" 
        : (IsSelfSignUpAvailable ? "Sign up available!" : "Not available")));
    public bool HasNotes => Notes.IsNotNullOrEmpty();
}
