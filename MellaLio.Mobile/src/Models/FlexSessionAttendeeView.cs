/*
 * Flat record of one attendee visit to a flex session. It holds the arrival time and an optional
 * departure time, each with a separate local copy, along with notes and denormalized session,
 * track, location, selected-date, person, source and audit-user fields. The computed properties at
 * the end build display strings for the user who last updated the record. They choose between a
 * full name and initial forms depending on which name parts are non-empty.
 */
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models.Enums;

namespace MellaLio.Mobile.Models;

public class FlexSessionAttendeeView
{
    public FlexSessionAttendeeView()
    {

    }

    /// <summary>
    /// Builds a minimal record from only an id and a departure time. ArrivedDate and every other
    /// field stay at their defaults, and DepartedDateLocal is not filled in.
    /// </summary>
    public FlexSessionAttendeeView(int id, DateTime departedDate)
    {
        Id = id;
        DepartedDate = departedDate;
    }

    public int Id { get; set; }
    public DateTime ArrivedDate { get; set; }
    public DateTime ArrivedDateLocal { get; set; }
    /// <summary>
    /// A null value means no departure has been recorded for this visit.
    /// </summary>
    public DateTime? DepartedDate { get; set; }
    public DateTime? DepartedDateLocal { get; set; }
    public string Notes { get; set; }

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
    /// <summary>
    /// The local timestamps are nullable while CreatedDate and UpdatedDate are not, so code reading
    /// the local copies must handle null.
    /// </summary>
    public DateTime? CreatedDateLocal { get; set; }
    
    //Updated User Profile
    public int UpdatedUserProfileId { get; set; }
    public string UpdatedUserProfileLastName { get; set; }
    public string UpdatedUserProfileFirstName { get; set; }
    public DateTime UpdatedDate { get; set; }
    public DateTime? UpdatedDateLocal { get; set; }

    //Computed Properties
    public bool HasUpdatedUserLastName => UpdatedUserProfileLastName.IsNotNullOrEmpty();
    public bool HasUpdatedUserFirstName => UpdatedUserProfileFirstName.IsNotNullOrEmpty();
    /// <summary>
    /// Concatenates without any checks, and a null part becomes empty. For example, first "Sam"
    /// with a null last name gives "Sam " with a trailing space.
    /// </summary>
    public string UpdatedUserFullName => UpdatedUserProfileFirstName + " " + UpdatedUserProfileLastName;
    /// <summary>
    /// Uses the "Last, F" form only when both names are non-empty, so "Sam" and "Reed" give "Reed,
    /// S". Otherwise it falls back to the last name alone, which may itself be null or empty. The
    /// two-name check also stops Substring(0, 1) from running on an empty first name.
    /// </summary>
    public string UpdatedUserLastNameFirstInitial => HasUpdatedUserLastName && HasUpdatedUserFirstName
        ? UpdatedUserProfileLastName
          + ", " + UpdatedUserProfileFirstName.Substring(0, 1)
        : UpdatedUserProfileLastName;
    /// <summary>
    /// Same rule as UpdatedUserLastNameFirstInitial, but in "F. Last" order, so "Sam" and "Reed"
    /// give "S. Reed", with the same fallback to the bare last name.
    /// </summary>
    public string UpdatedUserFirstInitialLastName => HasUpdatedUserLastName && HasUpdatedUserFirstName
        ? UpdatedUserProfileFirstName.Substring(0, 1)
          + ". " + UpdatedUserProfileLastName
        : UpdatedUserProfileLastName;
}
