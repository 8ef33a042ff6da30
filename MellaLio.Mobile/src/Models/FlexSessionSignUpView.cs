/*
 * Flat view of one flex session sign-up, or of an open slot that could be signed up for. It
 * carries the sign-up's own fields plus denormalized session, track, location, selected-date,
 * person, source and audit data. Most of the class is computed properties read by UI bindings:
 * presence checks on optional strings, free-text location preferred over the school location name,
 * an image URI built from a shared base, and sign-up labels, icons and colors. Sign-up state comes
 * only from Id: a positive Id is an existing sign-up, anything else is an available slot.
 */
using MellaLio.Mobile.Models.Enums;
using MellaLio.Mobile.Helpers;
using Microsoft.Maui.Graphics;

namespace MellaLio.Mobile.Models;

public class FlexSessionSignUpView
{
    public FlexSessionSignUpView()
    {
        
    }

    /// <summary>
    /// Builds a placeholder entry that shows only the given text. IsDefault is set and Id stays 0,
    /// so the entry also reads as not signed up.
    /// </summary>
    public FlexSessionSignUpView(string name)
    {
        DefaultDisplay = name;
        IsDefault = true;
    }

    /// <summary>
    /// Describes an unsigned slot on the given date that would replace the sign-up with replaceId.
    /// Id stays 0, so IsSignedUp is false.
    /// </summary>
    public FlexSessionSignUpView(DateTime date, int replaceId)
    {
        SignUpDate = date;
        ReplaceSignUpId = replaceId;
    }

    public bool IsDefault { get; set; }
    public string DefaultDisplay { get; set; }
    
    public int Id { get; set; }
    public FlexSessionSignUpTypes Type { get; set; }
    public DateTime SignUpDate { get; set; }
    public bool AllowCancel { get; set; }
    public bool IsLocked { get; set; }
    public string Notes { get; set; }
    public int? ReplaceSignUpId { get; set; }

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
    public decimal SessionLocationLatitude { get; set; }
    public decimal SessionLocationLongitude { get; set; }
    public int SessionLocationRadius { get; set; }
    public bool SessionLocationHasCoordinates { get; set; }
    public string SessionLocationTimeZone { get; set; }

    //Session Selected Date
    public DateTime SessionSelectedDateDate { get; set; }
    public int? SessionSelectedDateCapacityLimitNumber { get; set; }
    public bool SessionSelectedDateDisableSelfSignUp { get; set; }
    public string SessionSelectedDateNotes { get; set; }

    //Person
    public int PersonId { get; set; }
    public string PersonNumber { get; set; }
    public string PersonLastName { get; set; }
    public string PersonFirstName { get; set; }


    //Source
    public int SourceId { get; set; }
    public string SourceName { get; set; }
    
    //Created User Profile
    public int CreatedUserProfileId { get; set; }
    public string CreatedUserProfileLastName { get; set; }
    public string CreatedUserProfileFirstName { get; set; }
    public DateTime CreatedDate { get; set; }
    public DateTime? CreatedDateLocal { get; set; }
    
    //Updated User Profile
    public int UpdatedUserProfileId { get; set; }
    public string UpdatedUserProfileLastName { get; set; }
    public string UpdatedUserProfileFirstName { get; set; }
    public DateTime UpdatedDate { get; set; }
    public DateTime? UpdatedDateLocal { get; set; }

    //Computed Properties
    public string DateDisplay => SignUpDate.IsNotNull() ? SignUpDate.Date.ToShortDateString() : "No date";
    /// <summary>
    /// Shows the weekday name and the culture's short date, so a Monday sign-up reads "Monday - "
    /// followed by the date.
    /// </summary>
    public string SignUpDateDayDisplay => SignUpDate.DayOfWeek + " - " + SignUpDate.ToShortDateString();
    public bool HasLocationText => SessionLocationText.IsNotNullOrEmpty();
    /// <summary>
    /// True when either a free-text location or a named school location is present.
    /// </summary>
    public bool HasLocation => HasLocationText || HasSchoolLocation;
    public string LocationTextDisplay => HasLocationText ? SessionLocationText : "-";
    /// <summary>
    /// Free-text location wins over the school location name, and the result is empty when neither
    /// is set.
    /// </summary>
    public string LocationDisplay => HasLocationText ? LocationTextDisplay :
        (HasSchoolLocation ? SessionLocationName :string.Empty);
    public bool HasSchoolLocation => SessionLocationName.IsNotNullOrEmpty();
    public string SessionLinkDisplay => SessionLink.Truncate(45);

    /// <summary>
    /// Appends the stored file name to AppConstants.ImagesBaseUri, and is empty when there is no
    /// file name.
    /// </summary>
    public string SessionImageUri => HasSessionImage ? AppConstants.ImagesBaseUri + SessionImageFileName : string.Empty;

    public bool HasNotes => Notes.IsNotNullOrEmpty();
    public bool HasSessionDateNotes => SessionSelectedDateNotes.IsNotNullOrEmpty();
    public bool HasSessionLink => SessionLink.IsNotNullOrEmpty();
    public bool HasSessionImage => SessionImageFileName.IsNotNullOrEmpty();
    public bool HasSessionDescription => SessionDescription.IsNotNullOrEmpty();
    /// <summary>
    /// Takes the first character of the creator's first name, so "Sam" and "Reed" give "S. Reed".
    /// </summary>
    public string CreatedUserProfileFirstInitialLastName => CreatedUserProfileFirstName.FirstOrDefault() + ". " + CreatedUserProfileLastName;
    /// <summary>
    /// A positive Id marks a stored sign-up. Placeholder and slot entries keep Id 0 and therefore
    /// read as not signed up.
    /// </summary>
    public bool IsSignedUp => Id > 0;
    public bool IsNotSignedUp => !IsSignedUp;
    /// <summary>
    /// Defined as IsNotSignedUp, so any entry without a positive Id counts as open for sign-up.
    /// </summary>
    public bool CanSignUp => IsNotSignedUp;
    /// <summary>
    /// A self sign-up reads "Signed Up". Any other type reads "Assigned by" plus the creator's
    /// initial-and-last-name form.
    /// </summary>
    public string IsSignedUpLabel => Type == FlexSessionSignUpTypes.SelfSignUp ? "Signed Up" : "Assigned by " + CreatedUserProfileFirstInitialLastName;
    public string SignUpIcon => IsSignedUp || CanSignUp ? "\U0000f058" : "⚠";
    /// <summary>
    /// Looks up DarkGreenColor or DarkRedColor from the app resources through ResourceHelper and
    /// converts it to a hex string for binding.
    /// </summary>
    public string SignUpColor => IsSignedUp || CanSignUp 
        ? ResourceHelper.FindResource<Color>("DarkGreenColor").ToHexString() 
        : ResourceHelper.FindResource<Color>("DarkRedColor").ToHexString();
    public string SignUpMessage => IsSignedUp  ? "Already signed up" : "Sign up available";
    public bool CanSelect => IsSignedUp || CanSignUp;
}
