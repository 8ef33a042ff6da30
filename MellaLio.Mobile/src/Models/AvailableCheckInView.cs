/*
 * Represents something the user can check in to, with its check-in method, status and timing, and
 * turns these into icons, status text and permission flags. CheckInStatus drives the icon and
 * status line, and Method decides which check-in route applies. UpdatedDate anchors two time
 * windows: a 10-minute active window and a 12-hour expiry. CanCheckIn and CanCheckOut combine
 * these rules so the UI can enable actions without repeating them.
 */
using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Models
{
    public class AvailableCheckInView
    {
        public int Id { get; set; }
        public int BeaconNumber { get; set; }
        public string CheckInCode { get; set; }
        public CheckInItemTypes Type { get; set; }
        public CheckInMethods Method { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int PointValue { get; set; }
        public int GrayPointValue { get; set; }
        public int AttendeeId { get; set; }
        public CheckInStatus CheckInStatus { get; set; }
        public bool IsClosed { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime UpdatedDate { get; set; }

        public string Icon
        {
            get
            {
                // Fresh and repeat check-ins share the sign-in glyph, and both check-out states
                // share the sign-out glyph. NotCheckedIn and any other status fall through to the
                // marker glyph.
                switch (CheckInStatus)
                {
                    case CheckInStatus.CheckedIn:
                    case CheckInStatus.AlreadyCheckedIn:
                        return "\uf090";  //sign-in

                    case CheckInStatus.CheckedOut:
                    case CheckInStatus.AlreadyCheckedOut:
                        return "\uf08e";  //sign-out

                    default:
                        return "\uf3c5";  //map-marker
                }
            }
        }

        public bool HasId => Id > 0;
        /// <summary>
        /// A Type whose numeric value is 0 counts as an event, the same test the confirm messages
        /// below use.
        /// </summary>
        public bool IsEvent => Type.IsNull() || (int)Type == 0 ? true : false;
        public bool IsIntervention => Type == CheckInItemTypes.Intervention ? true : false;
        public bool IsFlexSession => Type == CheckInItemTypes.FlexSession ? true : false;

        public bool HasBeacon => BeaconNumber > 0;

        public bool HasPoints => PointValue > 0;
        public string PointValueDisplay
        {
            get
            {
                // Zero or negative points give empty text, so no point line is shown.
                if (!HasPoints)
                {
                    return string.Empty;
                }

                // Values above 1 take the plural, so 3 gives "3 points" and 1 gives "1 point".
                return PointValue > 1
                    ? PointValue + " points"
                    : PointValue + " point";
            }
        }

        public string StatusDisplay
        {
            get
            {
                // Each "already" and "just done" status shows its label followed by the
                // UpdatedDate text. Statuses with no case here return empty text.
                switch (CheckInStatus)
                {
                    case CheckInStatus.NotCheckedIn:
                        if (HasPoints)
                        {
                            return "Available for check in - " + PointValue + " points";
                        }
                        return "Available for check in";

                    case CheckInStatus.AlreadyCheckedIn:
                        return "Already checked in - " + UpdatedDateString;

                    case CheckInStatus.AlreadyCheckedOut:
                        return "Already checked out - " + UpdatedDateString;

                    case CheckInStatus.CheckedIn:
                        return "Checked in - " + UpdatedDateString;

                    case CheckInStatus.CheckedOut:
                        return "Checked out - " + UpdatedDateString;

                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// The g format gives a short date and a short time in the current culture.
        /// </summary>
        public string UpdatedDateString => $"{UpdatedDate:g}";

        /// <summary>
        /// UpdatedDate is compared against the device's local clock. With UpdatedDate at 9:00, the
        /// item stays active through 9:10 and is inactive just after.
        /// </summary>
        public bool IsActive => DateTime.Now <= UpdatedDate.AddMinutes(10);
        public bool IsNotActive => IsActive == false;
        public bool IsOpen => IsClosed == false;
        /// <summary>
        /// Expiry comes 12 hours after UpdatedDate, a much wider window than the 10-minute active
        /// one.
        /// </summary>
        public DateTime ExpiredDate => UpdatedDate.AddHours(12);
        public bool IsExpired => DateTime.Now > ExpiredDate;

        public bool IsNotCheckedIn => CheckInStatus == CheckInStatus.NotCheckedIn;
        /// <summary>
        /// Check-in needs both the active window and a NotCheckedIn status, so a stale item cannot
        /// be checked in to even if its status allows it.
        /// </summary>
        public bool CanCheckIn => IsActive && IsNotCheckedIn;

        /// <summary>
        /// An attendee id above 0 means the user has checked in, whatever CheckInStatus says.
        /// </summary>
        public bool HasCheckedIn => AttendeeId > 0;
        public bool HasAlreadyCheckedIn => CheckInStatus == CheckInStatus.AlreadyCheckedIn;
        public bool HasCheckedOut => CheckInStatus == CheckInStatus.CheckedOut || CheckInStatus == CheckInStatus.AlreadyCheckedOut;
        public bool HasNotCheckedOut => HasCheckedOut == false;
        /// <summary>
        /// QR code check-ins never offer check-out here. Other methods allow it once an attendee
        /// exists and no check-out status is set.
        /// </summary>
        public bool CanCheckOut => HasCheckedIn && IsQrCodeCheckIn == false && HasCheckedOut == false;

        public bool IsCodeCheckIn => Method == CheckInMethods.Code;
        public bool IsQrCodeCheckIn => Method == CheckInMethods.QrCode;
        public bool IsLocationCheckIn => Method == CheckInMethods.Location;
        public bool IsBeaconCheckIn => Method == CheckInMethods.Beacon;

        public string CheckInConfirmMessage => (int)Type == 0 ? "Do you want to CHECK IN to this event?" : "Do you want to CHECK IN?";

        /// <summary>
        /// The text is empty when there are no points. Otherwise it embeds PointValueDisplay, for
        /// example "You can earn 5 points but ...".
        /// </summary>
        public string EarnedPointsMessage => HasPoints ? "You can earn " + PointValueDisplay + " but it will take several minutes for points to be updated" : string.Empty;

        public string CheckOutConfirmMessage => (int)Type == 0 ? "Do you want to CHECK OUT of this event?" : "Do you want to CHECK OUT?";
    }
}
