/*
 * Central store of the app's fixed settings: service base addresses, relative API paths, timing
 * and retry numbers, default ids, location prompt texts and the local SQLite database settings.
 * Every member is static, so each value is shared across the whole process. Members declared const
 * are compiled into every caller. The static fields are set once when the type initializes and can
 * still be reassigned at runtime. API paths carry no host and begin with a slash, while the base
 * addresses end with one.
 */
using Microsoft.Maui.Storage;
using SQLite;
using System;
using System.IO;

namespace MellaLio.Mobile.Helpers;

public class AppConstants
{
    /// <summary>
    /// This is a static field, not const or readonly, so any code can reassign it for the whole
    /// process. The DateTime it holds has Kind Unspecified.
    /// </summary>
    public static DateTime DefaultDate = new DateTime(2000, 1, 1);

    #region Base URI's

    /// <summary>
    /// Each base address ends in a slash. AuthApiAuthorizationUrl below depends on that, since it
    /// appends a path with no leading slash.
    /// </summary>
    public static string AuthApiBaseUri = "https://auth.schoolrewards.example/";

    /// <summary>
    /// This value is built once during type initialization. Field initializers run in textual
    /// order, so AuthApiBaseUri is already set here. Moving this line above it would read null and
    /// yield only the relative path. Reassigning AuthApiBaseUri later does not update this value.
    /// </summary>
    public static string AuthApiAuthorizationUrl = $"{AuthApiBaseUri}api/v1/authorize";

    /// <summary>
    /// Const, unlike AuthApiOtpUrl just below, so its value is copied into compiled callers and a
    /// change needs them rebuilt.
    /// </summary>
    public const string AuthApiPersonTokenUrl = "/api/v1/persontoken";

    public static string AuthApiOtpUrl = "/api/v2/otp";

    public static string ApiBaseUri = "https://api.schoolrewards.example/";

    public static string ImagesBaseUri = "https://images.schoolrewards.example/";

    public static string PhotosBaseUri = "https://photos.schoolrewards.example/";

    public static string SchoolWebPageBaseUri = "https://schoolrewards.example/";

    public static string SchoolStoreBaseUri = "https://store.schoolrewards.example/";

    /// <summary>
    /// The two invitation bases end with an invitation path segment and a slash, rather than
    /// stopping at the host like the addresses above.
    /// </summary>
    public static string SurveyInvitationBaseUri = "https://surveys.schoolrewards.example/invitation/";

    public static string PollInvitationBaseUri = "https://vote.schoolrewards.example/invitation/";

    #endregion

    #region API URI's

    /// <summary>
    /// Relative API paths, all const and each beginning with a slash. Some sit under a versioned
    /// prefix such as /api/v2/ and others have none, so the prefix is written into each string.
    /// </summary>
    public const string ApiCountriesUrl = "/countries";

    public const string ApiStatesUrl = "/states";

    public const string ApiConfigurationUrl = "/api/v2/configuration";

    public const string ApiConfigurationChangeDateUrl = "/api/v2/configuration/changedate";

    public const string ApiRegisterUrl = "/register";

    public const string ApiRequestOtpUrl = "/register/requestOTP";

    public const string ApiVerifyOtpUrl = "/register/verifyOTP";

    public const string ApiNotificationRegisterUrl = "/notificationhub/register";

    public const string ApiNotificationUrl = "/notificationhub";

    /// <summary>
    /// Hall pass paths share this prefix, with sub-paths for selection, upcoming, completed, adding
    /// (plain or by QR code) and closing.
    /// </summary>
    public const string ApiHallPassUrl = "/api/v2/hallpass";

    public const string ApiHallPassesSelectionUrl = "/api/v2/hallpass/selection";

    public const string ApiUpcomingHallPassesUrl = "/api/v2/hallpass/upcoming";

    public const string ApiCompletedHallPassesUrl = "/api/v2/hallpass/completed";

    public const string ApiAddHallPassQrCodeUrl = "/api/v2/hallpass/add/qrcode";

    public const string ApiAddHallPassUrl = "/api/v2/hallpass/add";

    public const string ApiCloseHallPassUrl = "/api/v2/hallpass/close";

    public const string ApiNewsUrl = "/news";

    public const string ApiSchoolActivitiesUrl = "/activities/school";

    public const string ApiEventsTodayUrl = "/events/today";

    public const string ApiUpcomingEventsUrl = "/events/upcoming";

    public const string ApiInterventionsTodayUrl = "/intervention/today";

    public const string ApiUpcomingInterventionsUrl = "/intervention/upcoming";

    public const string ApiSchoolBeaconUrl = "/beacon";

    public const string ApiFlexSessionsTodayUrl = "/api/v2/flex/today";

    public const string ApiFlexSessionsUpcomingUrl = "/api/v2/flex/upcoming";

    public const string ApiFlexSessionAttendanceSummaryUrl = "/api/v2/flex/person/attendees";

    public const string ApiFlexSessionUpcomingPersonSignUpsUrl = "/api/v2/flex/person/signups/upcoming";

    public const string ApiFlexSessionUpcomingPersonSignUpDateUrl = "/api/v2/flex/signups";

    public const string ApiFlexSessionUpcomingSignUpUrl = "/api/v2/flex/signups/upcoming";

    public const string ApiAddFlexSessionSignUpUrl = "/api/v2/flex/signups/add";

    public const string ApiCancelFlexSessionSignUpUrl = "/api/v2/flex/signups/cancel";

    public const string ApiFlexSessionCanSignUpUrl = "/api/v2/flex/signups/cansignup";

    public const string ApiPersonUrl = "/person/identity";

    public const string ApiPersonDiscountsUrl = "/person/discounts";

    public const string ApiPersonNotificationUrl = "/personnotification";

    public const string ApiIndividualPointsUrl = "/points/individual";

    public const string ApiPeriodPointsUrl = "/points/period";

    public const string ApiLeaderboardUrl = "/leaderboard/individual";

    public const string ApiGradeLeaderboardUrl = "/leaderboard/grade";

    public const string ApiGroupLeaderboardUrl = "/leaderboard/group";

    public const string ApiHouseLeaderboardUrl = "/leaderboard/house";

    public const string ApiClassesUrl = "/classes";

    public const string ApiGroupsUrl = "/groups";

    public const string ApiHousesUrl = "/houses";

    /// <summary>
    /// Four check-in methods come first, then check-in and check-out pairs for events,
    /// interventions and flex sessions. Flex sessions use the segment session here.
    /// </summary>
    public const string ApiCheckInBeaconUrl = "/api/v2/checkin/beacon";

    public const string ApiCheckInGeoLocationUrl = "/api/v2/checkin/geolocation";

    public const string ApiCheckInCodeUrl = "/api/v2/checkin/checkincode";

    public const string ApiCheckInQrCodeUrl = "/api/v2/checkin/qrcode";

    public const string ApiEventCheckInUrl = "/api/v2/checkin/event/checkin";

    public const string ApiEventCheckOutUrl = "/api/v2/checkin/event/checkout";

    public const string ApiInterventionCheckInUrl = "/api/v2/checkin/intervention/checkin";

    public const string ApiInterventionCheckOutUrl = "/api/v2/checkin/intervention/checkout";

    public const string ApiFlexSessionCheckInUrl = "/api/v2/checkin/session/checkin";

    public const string ApiFlexSessionCheckOutUrl = "/api/v2/checkin/session/checkout";

    public const string ApiActivitiesUrl = "/activities";

    public const string ApiPersonActivitiesUrl = "/activities/person";

    public const string ApiActivitySignUpsUrl = "/activities/person/signups";

    public const string ApiAddActivitySignUpUrl = "/activities/person/signups/add";

    public const string ApiCancelActivitySignUpUrl = "/activities/person/signups/cancel";

    public const string ApiEventAttendanceSummaryUrl = "/events/person/attendance";

    public const string ApiTicketsUrl = "/events/tickets";

    public const string ApiBehaviorsSummaryUrl = "/behavior/summary";

    public const string ApiBehaviorsDetailUrl = "/behavior/detail";

    public const string ApiInterventionAttendanceSummaryUrl = "/intervention/person/attendees";

    public const string ApiInterventionUpcomingPersonSignUpsUrl = "/intervention/person/signups/upcoming";
    
    public const string ApiInterventionUpcomingSignUpUrl = "/intervention/signups/upcoming";

    public const string ApiInterventionPersonSignUpDateUrl = "/intervention/person/signups";

    /// <summary>
    /// These three paths use the plural interventions segment, while the other intervention paths
    /// use the singular.
    /// </summary>
    public const string ApiInterventionSignUpsUrl = "/interventions/signups";

    public const string ApiAddInterventionSignUpUrl = "/interventions/person/signups/add";

    public const string ApiCancelInterventionSignUpUrl = "/interventions/person/signups/cancel";

    public const string ApiInterventionAttendanceUrl = "/interventionattendance";

    public const string ApiSurveyInvitationsUrl = "/surveyinvitations";

    public const string ApiVotingInvitationsUrl = "/votinginvitations";

    public const string ApiSaleItemsUrl = "/itemsales";

    public const string ApiRewardsUrl = "/rewards/list";

    public const string ApiRedemptionsUrl = "/rewards/redemptions/list";

    public const string ApiRedeemRewardUrl = "/rewards/redeem";

    public const string ApiCancelRewardUrl = "/rewards/cancel";

    public const string ApiHealthCheckStatusUrl = "/healthcheck/status";

    #endregion

    #region Constant Values

    /// <summary>
    /// Parsed once at type initialization. A malformed string would make Guid.Parse throw, and the
    /// resulting TypeInitializationException would break every later use of AppConstants.
    /// </summary>
    public static Guid BeaconUuid = Guid.Parse("B9407F30-F5F8-466E-AFF9-25556B57FE6D");

    /// <summary>
    /// Two timeouts, a retry count and a wait, held as plain ints. Units follow the names, and this
    /// class neither combines nor checks them.
    /// </summary>
    public const int HttpClientTimeoutSeconds = 10;

    public const int DefaultTimeoutSeconds = 5;

    public const int DefaultRetryCount = 2;

    public const int DefaultWaitSeconds = 2;

    /// <summary>
    /// Default ids as const ints; each is 1, and nothing here checks them against other data.
    /// </summary>
    public const int SystemUserProfileId = 1;

    public const int DefaultRecognitionPeriodId = 1;

    public const int DefaultInterventionTypeId = 1;

    /// <summary>
    /// A file name only, with no folder or base address.
    /// </summary>
    public static string DefaultBadgeImageFileName = "default_badge.png";

    /// <summary>
    /// User-facing text: one title and three messages, which differ in the task that needs location
    /// (finding events, a check-in code, a QR code).
    /// </summary>
    public static string LocationAccessTitle = "Location Access Needed";

    public static string LocationAccessMessage = "To find events, we need to access your location. This app does not keep track of your location and only uses it to search for events nearby upon request";

    public static string CheckInCodeLocationAccessMessage = "To use this check in code, we need to access your current location. This app does not keep track of your location and only uses it to verify location requirements. Please go to your app settings to allow access";

    public static string QrCodeLocationAccessMessage = "To use this QR code, we need to access your current location. This app does not keep track of your location and only uses it to verify location requirements. Please go to your app settings to allow access";

    /// <summary>
    /// A file name only; DatabasePath places it in the app data directory.
    /// </summary>
    public const string DatabaseFilename = "MellaLio.db3";

    /// <summary>
    /// Opens the database for reading and writing, creates the file when it is missing, and enables
    /// SQLite's shared cache so connections in the process share one cache.
    /// </summary>
    public const SQLiteOpenFlags DBFlags = SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.SharedCache;

    /// <summary>
    /// Computed on every read rather than stored. FileSystem.AppDataDirectory is the app's private
    /// data folder on each platform, so the full path differs by device.
    /// </summary>
    public static string DatabasePath
    {
        get { return Path.Combine(FileSystem.AppDataDirectory, DatabaseFilename); }
    }

    #endregion
}
