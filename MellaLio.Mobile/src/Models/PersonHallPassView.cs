/*
 * One hall pass issued to a person. It stores start, end and expiration times in UTC and an
 * optional close time, plus display properties that convert those times to local time and say who
 * created the pass. Status is worked out by comparing DateTime.UtcNow with the stored times each
 * time a property is read, so the values change as time passes. An Id of 0 means no stored pass,
 * which keeps IsActive and IsExpired false.
 */
using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models;

public class PersonHallPassView
{
    public PersonHallPassView()
    {
    }

    /// <summary>
    /// Placeholder that holds only a name. ExpirationDate is set to the current UTC time, and Id
    /// stays 0, so the pass is neither active nor expired.
    /// </summary>
    public PersonHallPassView(string name)
    {
        HallPassName = name;
        ExpirationDate = DateTime.UtcNow;
    }

    /// <summary>
    /// Starts a pass from a hall pass type, copying only its name and code.
    /// </summary>
    public PersonHallPassView(HallPassView hallPass)
    {
        HallPassName = hallPass.Name;
        HallPassCode = hallPass.Code;
    }

    public int Id { get; set; }
    public string HallPassCode{ get; set; }
    public string HallPassName{ get; set; }
    public string HallPassDescription{ get; set; }
    public int HallPassDuration{ get; set; }
    public string HallPassQrCodeCode{ get; set; }
    public string HallPassQrCodeName{ get; set; }
    public string ActiveColorCode { get; set; }
    public DateTime StartDate{ get; set; }
    public DateTime EndDate{ get; set; }
    public DateTime ExpirationDate{ get; set; }
    public DateTime? ClosedDate{ get; set; }
    public int CreatedUserProfileId { get; set; }
    public string CreatedUserProfileLastName { get; set; }
    public string CreatedUserProfileFirstName { get; set; }
    public string CreatedUserProfileFirstInitialLastName { get; set; }
    /// <summary>
    /// Empty when there is no creator. The system user id reads "Added by me", and any other
    /// creator shows the stored initial-and-last-name value.
    /// </summary>
    public string CreatedUserDisplay
    {
        get
        {
            if (HasUser)
            {
                return IsSystemUser ? "Added by me" : "Added by " + CreatedUserProfileFirstInitialLastName;
            }

            return string.Empty;
        }
    }
    
    //Computed Properties
    public bool IsDefault { get; set; }
    public bool HasId => Id > 0;
    public bool HasQrCode => HallPassQrCodeCode.IsNotNullOrEmpty();
    /// <summary>
    /// A pass linked to a QR code shows the QR code's name instead of the pass name.
    /// </summary>
    public string HallPassDisplay => HasQrCode ? HallPassQrCodeName : HallPassName;
    public bool HasUser => CreatedUserProfileId > 0;
    public bool IsSystemUser => CreatedUserProfileId == AppConstants.SystemUserProfileId;
    /// <summary>
    /// ToLocalTime treats a UTC or unspecified-kind value as UTC, and returns a Local-kind value
    /// unchanged.
    /// </summary>
    public DateTime StartDateLocal => StartDate.ToLocalTime();
    public string StartDateTimeLocalString => $"{StartDateLocal:g}";
    public string StartTimeLocalString => $"{StartDateLocal:t}";
    public string StartDateLocalDetailDisplay => $"{StartDateTimeLocalString} ({HallPassDuration} mins)";
    public DateTime EndDateLocal => EndDate.ToLocalTime();
    public string EndDateTimeLocalString => $"{EndDateLocal:g}";
    public string EndDateLocalDetailDisplay => "Ended at " + EndDateTimeLocalString;
    /// <summary>
    /// Compares ExpirationDate against the current UTC time, and at exactly the expiration instant
    /// the pass still counts as active.
    /// </summary>
    public bool IsActive => HasId && DateTime.UtcNow <= ExpirationDate;
    public bool IsExpired => HasId && DateTime.UtcNow > ExpirationDate;
    public bool IsClosed => ClosedDate.HasValue;
    /// <summary>
    /// Unlike IsActive and IsExpired, this does not require an Id.
    /// </summary>
    public bool IsEnded => DateTime.UtcNow >= EndDate;
    /// <summary>
    /// Measures up to EndDate once it has passed, otherwise up to the current time. The TimeSpan is
    /// rebuilt from days, hours, minutes and seconds, which drops fractional seconds.
    /// </summary>
    public TimeSpan ElapsedTime
    {
        get
        {
            if (IsEnded)
            {
                var used = EndDate.Subtract(StartDate);

                return new TimeSpan(used.Days, used.Hours, used.Minutes, used.Seconds);
            }
            else
            {
                var used = DateTime.UtcNow.Subtract(StartDate);

                return new TimeSpan(used.Days, used.Hours, used.Minutes, used.Seconds);
            }
        }
    }

    /// <summary>
    /// Casting TotalMinutes to int truncates, so 4.9 minutes gives 4.
    /// </summary>
    public int ElapsedTimeMinutes
    {
        get
        {
            if (IsEnded)
            {
                return (int)EndDate.Subtract(StartDate).TotalMinutes;
            }
            else
            {
                return (int)DateTime.UtcNow.Subtract(StartDate).TotalMinutes;
            }
        }
    }

    /// <summary>
    /// Exactly 1 reads "1 minute". Zero, or a negative value when the start is in the future, reads
    /// "Less than 1 minute".
    /// </summary>
    public string ElapsedTimeMinutesDisplay
    {
        get
        {
            if (ElapsedTimeMinutes == 1) return "1 minute";
            
            return ElapsedTimeMinutes <= 0 ? "Less than 1 minute" : $"{ElapsedTimeMinutes} minutes";
        }
    }
    
    public DateTime ExpirationDateLocal => ExpirationDate.ToLocalTime();
    public string ExpirationDateLocalString => $"{ExpirationDateLocal:g}";
    /// <summary>
    /// Builds "Added by me - " for the system user, or "Added by - " plus the creator name and a
    /// space for anyone else, followed by the local start date and time. It is empty when there is
    /// no creator.
    /// </summary>
    public string UserStartTimeDisplay
    {
        get
        {
            if (HasUser)
            {
                return (IsSystemUser ? "Added by me - " : "Added by - " + CreatedUserProfileFirstInitialLastName + " ") 
                       + StartDateTimeLocalString;
            }

            return string.Empty;
        }
    }
}
