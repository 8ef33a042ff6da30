/*
 * Gathers the app's fixed user-facing alerts as static factory methods, grouped by feature area
 * under the comment headings. Every method builds a new Alert from two strings, a short heading
 * first and a longer message second, so each call returns a fresh instance. Only NotRedeemed and
 * the string overload of NotSignedUp take input; they keep a fixed heading and pass the caller's
 * text through the RemoveQuotes helper. Many headings repeat across methods, so code or tests that
 * must tell alerts apart should compare the message text or the method called, not the heading.
 */
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
namespace MellaLio.Mobile;
/// <summary>
/// Holds no state and caches nothing, so every access allocates a new Alert.
/// </summary>
public static class ErrorMessages
{
    // Generic
    public static Alert Unauthorized() => new("Unauthorized", "This device is no longer registered! Please register again to continue");
    public static Alert AppUpdateRequired() => new("App Update Required", "Please update this app to the latest version!");
    /// <summary>
    /// NoInternet asks the user to connect and retry, while InternetRequired only states the
    /// requirement.
    /// </summary>
    public static Alert NoInternet() => new("No Internet", "No Internet connection was detected. Please connect and try again");
    public static Alert InternetRequired() => new("No Internet Detected", "An internet connection is required");
    /// <summary>
    /// Shares the "Not Found" heading with QrCodeNotFound, EventCodeNotFound and
    /// EventCodeNotFoundNoLocation further down.
    /// </summary>
    public static Alert NotFound() => new("Not Found", "Failed to get data. Please try again");
    public static Alert InvalidEmailAddress() => new("Invalid Email Address", "Please enter a valid email address");
    /// <summary>
    /// CredentialsNotValid and OneTimePasswordNotValid share the "Not Valid" heading; only the
    /// message says whether the credentials or the verification code failed.
    /// </summary>
    public static Alert CredentialsNotValid() => new("Not Valid", "The credentials provided are not valid. Please try again or contact your school for further assistance");
    public static Alert OneTimePasswordNotValid() => new("Not Valid", "The verification code provided is not correct. Please try again or contact your school for further assistance");
    public static Alert RegistrationsExceeded() => new("Registrations Exceeded", "Sorry, you have exceeded the maximum number of device registrations for one day. Please contact your school for further assistance");
    /// <summary>
    /// DefaultRegistrationError, GeneralError, GeneralErrorAlternate, CheckInError and
    /// CheckOutError all use the plain "Error" heading.
    /// </summary>
    public static Alert DefaultRegistrationError() => new("Error", "Please try again or contact your school for further assistance");
    public static Alert NoAccess() => new("No Access", "Access is currently disabled. Please contact your school for further assistance");
    /// <summary>
    /// Unlike GeneralError, this text points the user at their internet connection; its heading
    /// matches EventNotAvailable and ItemNotAvailable.
    /// </summary>
    public static Alert NotAvailable() => new("Not Available", "There was an issue processing your request. Please check your internet connection and try again");
    public static Alert GeneralError() => new("Error", "There was an issue processing your request");
    public static Alert GeneralErrorAlternate() => new("Error", "Sorry, an error has occurred! Please try again");

    // Location
    public static Alert LocationAccessNotSupported() => new("Location Access Required", "Sorry, location access is required to use this feature");
    /// <summary>
    /// Same heading as LocationAccessNotSupported just above, but this text sends the user to app
    /// settings, while that one only states the requirement.
    /// </summary>
    public static Alert LocationAccessRequired() => new("Location Access Required", "You must enable location access to use this feature. Please go to your app settings to allow access");

    // Bluetooth
    public static Alert BluetoothRequired() => new("Bluetooth Required", "You must enable Bluetooth to use this feature");
    /// <summary>
    /// The message suggests turning Bluetooth off so the search falls back to location only.
    /// </summary>
    public static Alert BluetoothError() => new("Bluetooth Error", "There was an error using Bluetooth to find events. Please try again or turn off Bluetooth to search by location only");
    /// <summary>
    /// The And and Or variants differ only in the combination they name; both point to settings for
    /// location access alone, not for Bluetooth.
    /// </summary>
    public static Alert BluetoothAndLocationAccessRequired() => new("Bluetooth and Location Access Required", "You must enable Bluetooth and location access to use this feature. Please go to your app settings to allow location access");
    public static Alert BluetoothOrLocationAccessRequired() => new("Bluetooth or Location Access Required", "You must enable Bluetooth or location access to use this feature. Please go to your app settings to allow location access");

    // Camera
    public static Alert CameraAccessRequired() => new("Camera Access Required", "You must enable camera access to scan QR codes. Please go to your app settings to allow access");
    /// <summary>
    /// Repeats CameraAccessRequired with a different heading and slightly different wording.
    /// </summary>
    public static Alert CameraAccessNeeded() => new("Camera Access Needed", "You need to enable camera access to scan QR codes. Please go to your app settings to allow access");

    // Events
    public static Alert EventNotAvailable() => new("Not Available", "Sorry, this event is no longer available!");
    /// <summary>
    /// Shares the "Not Available" heading with EventNotAvailable and NotAvailable.
    /// </summary>
    public static Alert ItemNotAvailable() => new("Not Available", "Sorry, this item is no longer available!");
    public static Alert QrCodeNotFound() => new("Not Found", "Sorry, nothing was found for this QR code or the code is no longer valid");
    /// <summary>
    /// The three "No Events Found" alerts share a heading; their messages differ by whether
    /// location or Bluetooth may have been unavailable for the search.
    /// </summary>
    public static Alert EventsNotFound() => new("No Events Found", "Sorry, no events found nearby");
    public static Alert EventsNotFoundBluetoothNotEnabled() => new("No Events Found", "Sorry, no events found nearby. You may need to enable Bluetooth to find certain events");
    public static Alert EventsNotFoundLocationAndBluetoothNotEnabled() => new("No Events Found", "We couldn't access your location and you may need to enable Bluetooth to find certain events");
    public static Alert EventCodeNotFound() => new("Not Found", "Sorry, nothing was found for this code");
    /// <summary>
    /// Adds a location-access hint and a settings pointer to the EventCodeNotFound text.
    /// </summary>
    public static Alert EventCodeNotFoundNoLocation() => new("Not Found", "Sorry, nothing was found for this code. You may need to enable location access to find certain events. If needed, please go to your app settings to allow access");

    // Location
    public static Alert LocationNotFound() => new("Location Not Found", "We cannot access your location. Please make sure location access is allowed in your app settings");
    /// <summary>
    /// LocationNotFound and LocationNotConfirmed mention app settings; the two "Not At Event"
    /// alerts below do not.
    /// </summary>
    public static Alert LocationNotConfirmed() => new("Location Not Confirmed", "We cannot confirm your location at this event. Please make sure you're at the correct location and location access is allowed in your app settings");
    public static Alert LocationNoLongerConfirmed() => new("Not At Event", "We can no longer confirm your location at this event. Please make sure you're at the correct location");
    /// <summary>
    /// Same heading as LocationNoLongerConfirmed; the message adds that the check is for check out.
    /// </summary>
    public static Alert LocationNotConfirmedForCheckOut() => new("Not At Event", "We can no longer confirm your location at this event for check out. Please make sure you're at the correct location");

    // Check-In/Check-Out
    public static Alert AlreadyCheckedIn() => new("Already Checked In", "You have already checked in!");
    /// <summary>
    /// Shares its heading with AlreadyCheckedIn; this text tells the user to scan the same QR code
    /// again to check out.
    /// </summary>
    public static Alert AlreadyCheckedInQrCode() => new("Already Checked In", "Scan the same QR code again to check out");
    public static Alert AlreadyCheckedOut() => new("Already Checked Out", "You have already checked out!");
    /// <summary>
    /// This parameterless overload gives fixed text; the string overload further down keeps the
    /// heading but shows the caller's message instead.
    /// </summary>
    public static Alert NotSignedUp() => new("Not Signed Up", "Sorry, you are not signed up");
    public static Alert NotTicketed() => new("Not Ticketed", "Sorry, you do not have a ticket for this event");
    public static Alert NotEligible() => new("Not Eligible", "Sorry, you are not eligible to check in");
    public static Alert Restricted() => new("Restricted", "Sorry, you are restricted from checking in");
    /// <summary>
    /// AttendeeLimit and NoPrivileges both use "Not Checked In" rather than a heading named after
    /// the cause.
    /// </summary>
    public static Alert AttendeeLimit() => new("Not Checked In", "Sorry, the attendee limit has been reached");
    public static Alert NoPrivileges() => new("Not Checked In", "Sorry, you are not authorized to check in");
    public static Alert CheckInError() => new("Error", "There was a problem checking in. Please try again or contact your school for further assistance");
    public static Alert CheckOutError() => new("Error", "There was a problem checking out. Please try again or contact your school for further assistance");

    // Redemption
    public static Alert NotRedeemed(string errorMessage) => new("Not Redeemed", errorMessage.RemoveQuotes());
    /// <summary>
    /// Unlike NotRedeemed above, the text is fixed; this covers a refused cancellation, while
    /// RedemptionNotCancelled covers a failed attempt, and the sign-up pair below follows the same
    /// split.
    /// </summary>
    public static Alert CannotCancelRedemption() => new("Cannot Cancel", "This reward cannot be cancelled because it has been marked as received or cancellation is not allowed. Please contact your school for further assistance");
    public static Alert RedemptionNotCancelled() => new("Not Cancelled", "There was a problem cancelling this reward. Please try again or contact your school for further assistance");

    // Beacons
    public static Alert BeaconsNotFound() => new("No Beacons Found", "No beacons were found nearby");

    // Sign Up
    public static Alert NotSignedUp(string errorMessage) => new("Not Signed Up", errorMessage.RemoveQuotes());
    /// <summary>
    /// Shares the "Not Cancelled" heading with RedemptionNotCancelled.
    /// </summary>
    public static Alert SignUpNotCancelled() => new("Not Cancelled", "There was a problem cancelling this sign up. Please try again or contact your school for further assistance");
    public static Alert CannotCancelSignUp() => new("Cannot Cancel", "This sign up cannot be cancelled because you are marked as a participant in this activity. Please contact your school for further assistance");

    // Hall Pass
    public static Alert HallPassNotSelected() => new("Hall Pass Not Selected", "You must select a hall pass to continue");
    public static Alert ExistingHallPass() => new("Existing Hall Pass", "You already have an existing hall pass!");
    /// <summary>
    /// HallPassNotAvailable and HallPassCoolDown share a heading; only the cool-down text says the
    /// user must wait.
    /// </summary>
    public static Alert HallPassNotAvailable() => new("Hall Pass Not Available", "This hall pass is currently not available");
    public static Alert HallPassIndividualLimit() => new("Hall Pass Limit", "You have reached the daily limit for this hall pass");
    /// <summary>
    /// HallPassRestriction and HallPassNotEligible reuse the "Restricted" and "Not Eligible"
    /// headings of the check-in Restricted and NotEligible alerts.
    /// </summary>
    public static Alert HallPassRestriction() => new("Restricted", "You are not allowed to use this hall pass");
    public static Alert HallPassNotEligible() => new("Not Eligible", "You are not eligible to use this hall pass");
    public static Alert HallPassCoolDown() => new("Hall Pass Not Available", "You must wait before using this hall pass");
    /// <summary>
    /// The only alert with the "Hall Pass Error" heading; it tells the user to refresh the page
    /// before retrying.
    /// </summary>
    public static Alert HallPassNotClosed() => new("Hall Pass Error", "There was a problem closing this hall pass. It may already be closed or there was another issue. Please refresh the page and try again if needed");
}
