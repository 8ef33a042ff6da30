/*
 * Keeps app state between launches as named entries in MAUI's Preferences store and exposes each
 * entry as a static property of Settings. Every getter reads the store on each access and falls
 * back to a per-entry default when its key has never been written. Every setter writes straight
 * through, so there is no in-memory cache and no call order to follow. Each property pairs one
 * private key constant with one default field, and the key string, not the property name, is what
 * identifies the stored value.
 */
using Microsoft.Maui.Storage;

namespace MellaLio.Mobile.Helpers;

public class Settings
{
    /// <summary>
    /// These fallbacks are returned while a key is absent, such as on a fresh install. Until
    /// something sets them, RegistrationRequired and IsNewUser read as true and IsLoggedIn reads as
    /// false.
    /// </summary>
    private static readonly bool IsLoggedInDefault = false;
    /// <summary>
    /// A null default means DeviceHandle returns null, not an empty string, until a handle has been
    /// stored, so callers must be ready for null.
    /// </summary>
    private static readonly string DeviceHandleDefault = null;
    private static readonly string RegistrationIdDefault = string.Empty;
    private static readonly bool RegistrationRequiredDefault = true;
    private static readonly bool IsNewUserDefault = true;
    /// <summary>
    /// ApiAuthorizationCode and ApiKey return these two strings until a value has been set for
    /// them.
    /// </summary>
    private static readonly string ApiAuthorizationCodeKeyDefault = "YOUR_API_AUTHORIZATION_CODE";
    private static readonly string ApiKeyValueDefault = "YOUR_API_KEY";
    private static readonly string AccessTokenDefault = string.Empty;
    private static readonly string SchoolCodeDefault = string.Empty;
    /// <summary>
    /// The four date fallbacks all come from AppConstants.DefaultDate, read once when the static
    /// fields of Settings are initialised.
    /// </summary>
    private static readonly DateTime ConfigurationChangeDateDefault = AppConstants.DefaultDate;
    private static readonly DateTime IdLastUpdatedDefault = AppConstants.DefaultDate;
    private static readonly DateTime LastNotificationsCheckDefault = AppConstants.DefaultDate;
    private static readonly DateTime LastPointsCheckDefault = AppConstants.DefaultDate;
    private static readonly int AvailablePointsDefault = 0;
    private static readonly int TotalPointsDefault = 0;
    private static readonly int StarRankDefault = 0;
    private static readonly bool HasUnreadNotificationsDefault = false;
    private static readonly int UnreadNotificationsDefault = 0;
    private static readonly string ThemeColorDefault = "#000000";
    /// <summary>
    /// These strings are the stored keys. Changing any of them makes values saved under the old
    /// string unreachable, and the getter then returns the default. IsLoggedIn is kept under this
    /// key.
    /// </summary>
    private const string IsLoggedInKey = "is_registered_key";
    private const string DeviceHandleKey = "device_handle_key";
    private const string RegistrationIdKey = "registrationid_key";
    private const string RegistrationRequiredKey = "registrationrequired_key";
    private const string IsNewUserKey = "is_new_user_key";
    private const string ApiAuthorizationCodeKey = "api_authorization_code_key";
    /// <summary>
    /// ApiKeyValue is the key under which ApiKey is stored, not the API key itself.
    /// </summary>
    private const string ApiKeyValue = "api_key";
    private const string AccessTokenKey = "access_token_key";
    private const string SchoolCodeKey = "school_code_key";
    private const string ConfigurationChangeDateKey = "configuration_change_date_key";
    private const string IdLastUpdatedKey = "idlastupdated_key";
    private const string LastNotificationsCheckKey = "lastnotificationscheck_key";
    private const string LastPointsCheckKey = "lastpointscheck_key";
    private const string AvailablePointsKey = "available_points_key";
    private const string TotalPointsKey = "total_points_key";
    private const string StarRankKey = "star_rank_key";
    private const string HasUnreadNotificationsKey = "hasunreadnotifications_key";
    private const string UnreadNotificationsKey = "unreadnotifications_key";
    private const string ThemeColorKey = "theme_color_key";
    public static bool IsLoggedIn
    {
        get => Preferences.Get(IsLoggedInKey, IsLoggedInDefault);
        set => Preferences.Set(IsLoggedInKey, value);
    }
    public static string DeviceHandle
    {
        // Passing the null default through Preferences.Get is what lets a missing handle come back
        // as null.
        get => Preferences.Get(DeviceHandleKey, DeviceHandleDefault);
        set => Preferences.Set(DeviceHandleKey, value);
    }
    public static string RegistrationId
    {
        get => Preferences.Get(RegistrationIdKey, RegistrationIdDefault);
        set => Preferences.Set(RegistrationIdKey, value);
    }
    public static bool RegistrationRequired
    {
        get => Preferences.Get(RegistrationRequiredKey, RegistrationRequiredDefault);
        set => Preferences.Set(RegistrationRequiredKey, value);
    }
    public static bool IsNewUser
    {
        get => Preferences.Get(IsNewUserKey, IsNewUserDefault);
        set => Preferences.Set(IsNewUserKey, value);
    }
    public static string ApiAuthorizationCode
    {
        get => Preferences.Get(ApiAuthorizationCodeKey, ApiAuthorizationCodeKeyDefault);
        set => Preferences.Set(ApiAuthorizationCodeKey, value);
    }
    public static string ApiKey
    {
        get => Preferences.Get(ApiKeyValue, ApiKeyValueDefault);
        set => Preferences.Set(ApiKeyValue, value);
    }
    public static string AccessToken
    {
        get => Preferences.Get(AccessTokenKey, AccessTokenDefault);
        set => Preferences.Set(AccessTokenKey, value);
    }
    public static string SchoolCode
    {
        get => Preferences.Get(SchoolCodeKey, SchoolCodeDefault);
        set => Preferences.Set(SchoolCodeKey, value);
    }
    public static DateTime ConfigurationChangeDate
    {
        get => Preferences.Get(ConfigurationChangeDateKey, ConfigurationChangeDateDefault);
        set => Preferences.Set(ConfigurationChangeDateKey, value);
    }
    public static DateTime IdLastUpdatedDate
    {
        get => Preferences.Get(IdLastUpdatedKey, IdLastUpdatedDefault);
        set => Preferences.Set(IdLastUpdatedKey, value);
    }

    /// <summary>
    /// Each check time is stored separately. Until a check time is first set, its getter returns
    /// the shared default date.
    /// </summary>
    public static DateTime LastNotificationsCheck
    {
        get => Preferences.Get(LastNotificationsCheckKey, LastNotificationsCheckDefault);
        set => Preferences.Set(LastNotificationsCheckKey, value);
    }
    public static DateTime LastPointsCheck
    {
        get => Preferences.Get(LastPointsCheckKey, LastPointsCheckDefault);
        set => Preferences.Set(LastPointsCheckKey, value);
    }

    /// <summary>
    /// HasUnreadNotifications and UnreadNotifications are stored independently. Setting the count
    /// does not update the flag, so callers must keep the two in step.
    /// </summary>
    public static bool HasUnreadNotifications
    {
        get => Preferences.Get(HasUnreadNotificationsKey, HasUnreadNotificationsDefault);
        set => Preferences.Set(HasUnreadNotificationsKey, value);
    }

    public static int UnreadNotifications
    {
        get => Preferences.Get(UnreadNotificationsKey, UnreadNotificationsDefault);
        set => Preferences.Set(UnreadNotificationsKey, value);
    }

    /// <summary>
    /// TotalPoints, StarRank and AvailablePoints are separate integers that each default to 0.
    /// Nothing here links them or checks their sign or range.
    /// </summary>
    public static int TotalPoints
    {
        get => Preferences.Get(TotalPointsKey, TotalPointsDefault);
        set => Preferences.Set(TotalPointsKey, value);
    }

    public static int StarRank
    {
        get => Preferences.Get(StarRankKey, StarRankDefault);
        set => Preferences.Set(StarRankKey, value);
    }

    public static int AvailablePoints
    {
        get => Preferences.Get(AvailablePointsKey, AvailablePointsDefault);
        set => Preferences.Set(AvailablePointsKey, value);
    }

    public static string ThemeColor
    {
        // The colour is stored as a plain string with no format check. Until it is set, the getter
        // returns "#000000".
        get => Preferences.Get(ThemeColorKey, ThemeColorDefault);
        set => Preferences.Set(ThemeColorKey, value);
    }

}
