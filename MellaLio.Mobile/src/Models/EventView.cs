/*
 * Describes an event, one-time or repeating, and derives the date, time, location, contact and
 * point text the views show. Optional parts are guarded by Has* flags so that empty sections can
 * be hidden. TimeDisplay and LocationDisplay feed TimeLocationDisplay, which packs both into one
 * line and uses a shortened location when a time is present. Repeating events show a marker word
 * in place of a date.
 */
using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models
{
    public class EventView
    {
        public string Code { get; set; }
        public EventTypes Type { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ImageFileName { get; set; }
        public DateTime Date { get; set; }
        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; }
        public string Link { get; set; }
        public ContactView Contact { get; set; }
        public string LocationText { get; set; }
        public string LocationName { get; set; }
        public decimal LocationLatitude { get; set; }
        public decimal LocationLongitude { get; set; }
        public int PointValue { get; set; }
        public int GuestPointValue { get; set; }
        public int GrayPointValue { get; set; }
        public int GrayGuestPointValue { get; set; }
        public string Notes { get; set; }
        public bool IsDefault { get; set; }

        /// <summary>
        /// Any type other than Repeating counts as one-time, so IsOneTime is simply the inverse.
        /// </summary>
        public bool IsRepeating => Type == EventTypes.Repeating;
        public bool HasDescription => Description.IsNotNullOrEmpty();
        public bool HasLink => Link.IsNotNullOrEmpty();
        public string LinkDisplay => Link.Truncate(45);
        public bool HasLocationText => LocationText.IsNotNullOrEmpty();
        public bool HasSchoolLocation => LocationName.IsNotNullOrEmpty();
        public bool HasLocation => HasLocationText || HasSchoolLocation;
        /// <summary>
        /// Free-text location wins over the school location name, and with neither the text is
        /// empty.
        /// </summary>
        public string LocationDisplay => HasLocationText ? LocationText : HasSchoolLocation ? LocationName : String.Empty;
        /// <summary>
        /// The short form passes the location through Truncate with a limit of 18, which keeps the
        /// combined time-and-location line compact.
        /// </summary>
        public string LocationShortDisplay => LocationDisplay.Truncate(18);
        public bool HasImage => ImageFileName.IsNotNullOrEmpty();
        /// <summary>
        /// The image file name is appended to the shared images base URI, and the result is empty
        /// when there is no file name.
        /// </summary>
        public string ImageUri => HasImage ? AppConstants.ImagesBaseUri + ImageFileName : string.Empty;
        public bool IsContactAvailable => Contact.IsNotNull() && (Contact.HasName || Contact.HasEmailAddress || Contact.HasPhoneNumber);
        public bool HasPointValue => PointValue > 0;
        public bool HasGuestPointValue => GuestPointValue > 0;
        public bool IsOneTime => IsRepeating == false;
        /// <summary>
        /// A repeating event shows a time only when StartTime is set.
        /// </summary>
        public bool HasRepeatingTime => IsRepeating && StartTime.HasValue;
        public string DateString => $"{Date:d}";
        /// <summary>
        /// Gives the full weekday name, the full month name and a two-digit day, in the current
        /// culture.
        /// </summary>
        public string DayString => Date.ToString("dddd, MMMM dd");
        /// <summary>
        /// Repeating events show "repeating" in place of the short date.
        /// </summary>
        public string DateDisplay => IsRepeating ? "repeating" : DateString;
        public bool HasStartTime => StartTime.HasValue;
        public bool HasEndTime => EndTime.HasValue;
        public string StartTimeDisplay => HasStartTime ? $"{StartTime.Value:t}" : string.Empty;
        public string EndTimeDisplay => HasEndTime ? $"{EndTime.Value:t}" : string.Empty;
        public string TimeDisplay
        {
            get
            {
                if (HasStartTime)
                {
                    // An end time without a start time is never shown. With both, for example 3:00
                    // PM and 4:00 PM in an en-US culture, the text is "3:00 PM - 4:00 PM".
                    return HasEndTime == false ? StartTimeDisplay : StartTimeDisplay + " - " + EndTimeDisplay;
                }
                return string.Empty;
            }
        }
        public string TimeLocationDisplay
        {
            get
            {
                // Time and location together read like "3:00 PM - 4:00 PM (Gym)", using the
                // shortened location. With only one of them present, that part is given on its own
                // and the location is not shortened.
                if (HasStartTime && HasLocation)
                {
                    return TimeDisplay + " (" + LocationShortDisplay + ")";
                }
                if (HasStartTime)
                {
                    return TimeDisplay;
                }
                if (HasLocation)
                {
                    return LocationDisplay;
                }
                return string.Empty;
            }
        }
        /// <summary>
        /// Only a value of exactly 1 is singular, so 0 gives "0 points". Guest points follow the
        /// same rule.
        /// </summary>
        public string PointValueDisplay => PointValue == 1 ? "1 point" : $"{PointValue} points";
        public string GuestPointValueDisplay => GuestPointValue == 1 ? "1 point" : $"{GuestPointValue} points";
        public bool HasNotes => Notes.IsNotNullOrEmpty();
    }
}
