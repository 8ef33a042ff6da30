/*
 * Copies server models of configuration, menu items, emergencies, people, badges, notifications,
 * schools and news into the local model types, as static extension methods with no shared state
 * and no required call order. Each single-record ToEntity builds a new local object field by
 * field. Each ToEntities method runs the matching ToEntity over every element in order, so the
 * list results follow the single-record rules. The configuration and person mappings also take
 * caller values that the server record does not carry. The aliases keep the same-named server and
 * local types apart within one file.
 */
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models.Api;
using AppConfigurationApi = MellaLio.Mobile.Models.Api.AppConfiguration;
using AppMenuItemApi = MellaLio.Mobile.Models.Api.AppMenuItem;
using EmergencyApi = MellaLio.Mobile.Models.Api.Emergency;
using PersonApi = MellaLio.Mobile.Models.Api.PersonIdentity;
using PersonBadgeApi = MellaLio.Mobile.Models.Api.PersonBadge;
using PersonNotificationApi = MellaLio.Mobile.Models.Api.PersonNotification;
using SchoolApi = MellaLio.Mobile.Models.Api.School;
using SchoolNewsApi = MellaLio.Mobile.Models.Api.SchoolNews;
using AppConfigurationEntity = MellaLio.Mobile.Models.AppConfiguration;
using AppMenuItemEntity = MellaLio.Mobile.Models.AppMenuItem;
using EmergencyEntity = MellaLio.Mobile.Models.Emergency;
using PersonEntity = MellaLio.Mobile.Models.Person;
using PersonBadgeEntity = MellaLio.Mobile.Models.PersonBadge;
using PersonNotificationEntity = MellaLio.Mobile.Models.PersonNotification;
using SchoolEntity = MellaLio.Mobile.Models.School;
using SchoolNewsEntity = MellaLio.Mobile.Models.SchoolNews;

namespace MellaLio.Mobile.Models.Mappings
{
    /// <summary>
    /// Extension methods that copy server records into local records. Each ToEntity returns null
    /// (default) when IsNotNull fails on its input, and nested server objects are reduced to plain
    /// fields.
    /// </summary>
    public static class EntityMappings
    {
        /// <summary>
        /// Code comes from the schoolCode argument rather than the server record, so the local
        /// configuration is keyed by the caller's school.
        /// </summary>
        public static AppConfigurationEntity ToEntity(this AppConfigurationApi api, string schoolCode)
        {
            // SchoolYear is the only nested object read here, through ?., so a missing school year
            // leaves SchoolYearName null while every other field is still copied straight across.
            if (api.IsNotNull())
                return new AppConfigurationEntity()
                {
                    Code = schoolCode,
                    SchoolYearName = api.SchoolYear?.Name,
                    CurrentAppVersion = api.CurrentAppVersion,
                    Title = api.Title,
                    DefaultBarcodeType = api.DefaultBarcodeType,
                    SecondaryIdLabel = api.SecondaryIdLabel,
                    ImageFileName = api.ImageFileName,
                    ThemeColorCode = api.ThemeColorCode,
                    ShowPoints = api.ShowPoints,
                    ShowStarRank = api.ShowStarRank,
                    ShowIndividualLeaderboard = api.ShowIndividualLeaderboard,
                    ShowGradeLeaderboard = api.ShowGradeLeaderboard,
                    ShowGroupLeaderboard = api.ShowGroupLeaderboard,
                    ShowClasses = api.ShowClasses,
                    ShowRewards = api.ShowRewards,
                    ShowBehaviors = api.ShowBehaviors,
                    ShowFlexSessionAttendance = api.ShowFlexSessionAttendance,
                    FlexSessionsLabel = api.FlexSessionsLabel,
                    BehaviorsLabel = api.BehaviorsLabel,
                    ShowBehaviorDetail = api.ShowBehaviorDetail,
                    InterventionsLabel = api.InterventionsLabel,
                    ShowInterventionDetail = api.ShowInterventionDetail,
                    ShowInterventionAttendance = api.ShowInterventionAttendance,
                    ShowSurveysVoting = api.ShowSurveysVoting,
                    ShowHealthCheckCompletion = api.ShowHealthCheckCompletion,
                    ShowHallPass = api.ShowHallPass,
                    IsAddHallPassEnabled = api.IsAddHallPassEnabled,
                    IsScanHallPassEnabled = api.IsScanHallPassEnabled,
                    ShowHallPassDurationTimer = api.ShowHallPassDurationTimer,
                    ContactName = api.ContactName,
                    ContactEmailAddress = api.ContactEmailAddress,
                    ContactPhoneNumber = api.ContactPhoneNumber
                };
            // default for a class type is null, so callers must check the result before reading
            // it; schoolCode is not used on this path.
            return default;
        }

        /// <summary>
        /// A flat copy of six fields with no nested objects, so no member access here can throw on
        /// a missing child.
        /// </summary>
        public static AppMenuItemEntity ToEntity(this AppMenuItemApi api)
        {
            if (api.IsNotNull())
                return new AppMenuItemEntity()
                {
                    Type = api.Type,
                    Label = api.Label,
                    ShortDescription = api.ShortDescription,
                    ImageFileName = api.ImageFileName,
                    Link = api.Link,
                    SortOrderNumber = api.SortOrderNumber
                };
            return default;
        }

        /// <summary>
        /// Element order is kept as given, so SortOrderNumber is copied onto each entity but the
        /// list itself is not sorted by it.
        /// </summary>
        public static List<AppMenuItemEntity> ToEntities(this IEnumerable<AppMenuItemApi> apis)
        {
            // When IsNullOrEmpty holds, callers get a fresh empty list, never null.
            if (apis.IsNullOrEmpty()) return [];
            // A null element becomes a null entry, because ToEntity returns default for it.
            return apis.Select(e => e.ToEntity()).ToList();
        }

        public static EmergencyEntity ToEntity(this EmergencyApi api)
        {
            // Name uses ?., while the two flags use IsNull with &&, so a missing Type makes both
            // flags false instead of throwing. Example: an emergency whose Type is null maps to
            // Name null, EnableCheckInStatus false and AllowSelfCheckIn false, with Id,
            // StartDateTime, IsDrill and StudentMessage still copied.
            if (api.IsNotNull())
                return new EmergencyEntity()
                {
                    Id = api.Id,
                    Name = api.Type?.Name,
                    EnableCheckInStatus = !api.Type.IsNull() && api.Type.EnableCheckInStatus,
                    AllowSelfCheckIn = !api.Type.IsNull() && api.Type.AllowSelfCheckIn,
                    StartDateTime = api.StartDateTime,
                    IsDrill = api.IsDrill,
                    StudentMessage = api.StudentMessage
                };
            return default;
        }

        /// <summary>
        /// SchoolCode and AccessToken come from the caller, not the server identity. The token is
        /// stored on the local person record.
        /// </summary>
        public static PersonEntity ToEntity(this PersonApi api, string schoolCode, string accessToken)
        {
            // GradeLevel is read through ?., so a missing grade level gives a null GradeLevelName;
            // schoolCode and accessToken are stored exactly as passed, whatever their values.
            if (api.IsNotNull())
                return new PersonEntity
                {
                    SchoolCode = schoolCode,
                    AccessToken = accessToken,
                    Id = api.Id,
                    Type = api.Type,
                    GradeLevelName = api.GradeLevel?.Name,
                    Number = api.Number,
                    SecondaryNumber = api.SecondaryNumber,
                    LastName = api.LastName,
                    FirstName = api.FirstName,
                    PhotoFileName = api.PhotoFileName,
                    HasActivityCard = api.HasActivityCard
                };
            // On this path neither schoolCode nor accessToken is stored anywhere.
            return default;
        }

        public static PersonBadgeEntity ToEntity(this PersonBadgeApi api)
        {
            // Only name, image and type are copied; no identifier is carried over, so two badges
            // with the same three values cannot be told apart locally.
            if (api.IsNotNull())
                return new PersonBadgeEntity
                {
                    Name = api.Name,
                    ImageFileName = api.ImageFileName,
                    Type = api.Type
                };
            return default;
        }

        public static List<PersonBadgeEntity> ToEntities(this IEnumerable<PersonBadgeApi> apis)
        {
            // Same list rule as the menu items: an empty list when IsNullOrEmpty holds, and a null
            // entry for each null element.
            if (apis.IsNullOrEmpty()) return [];
            // ToList runs the Select at once, so every ToEntity call happens before this method
            // returns rather than later when the caller enumerates.
            return apis.Select(e => e.ToEntity()).ToList();
        }

        public static PersonNotificationEntity ToEntity(this PersonNotificationApi api)
        {
            // Each of the three creator fields tests CreatedUserProfile on its own. When it is
            // missing they fall back to 0 and string.Empty rather than null, so local code can
            // read them without null checks. Example: a notification with no creator profile maps
            // to CreatedUserProfileId 0 and two empty name fields, while Id, Type, Title, Message
            // and CreatedDate are copied as sent.
            if (api.IsNotNull())
                return new PersonNotificationEntity
                {
                    Id = api.Id,
                    Type = api.Type,
                    Title = api.Title,
                    Message = api.Message,
                    CreatedUserProfileId = api.CreatedUserProfile.IsNull() ? 0 : api.CreatedUserProfile.Id,
                    CreatedUserProfileLastName = api.CreatedUserProfile.IsNull() ? string.Empty : api.CreatedUserProfile.LastName,
                    CreatedUserProfileFirstName = api.CreatedUserProfile.IsNull() ? string.Empty : api.CreatedUserProfile.FirstName,
                    CreatedDate = api.CreatedDate
                };
            return default;
        }

        public static List<PersonNotificationEntity> ToEntities(this IEnumerable<PersonNotificationApi> apis)
        {
            // Same list rule as the menu items: an empty list when IsNullOrEmpty holds, and a null
            // entry for each null element.
            if (apis.IsNullOrEmpty()) return [];
            // Like the badge list, the mapping is done eagerly and a new list is returned on each
            // call.
            return apis.Select(e => e.ToEntity()).ToList();
        }

        public static SchoolEntity ToEntity(this SchoolApi api)
        {
            // A flat copy of code, name, page name and the two enabled flags, with no nested
            // objects to guard.
            if (api.IsNotNull())
                return new SchoolEntity
                {
                    Code = api.Code,
                    Name = api.Name,
                    PageName = api.PageName,
                    IsStoreEnabled = api.IsStoreEnabled,
                    IsHouseSystemEnabled = api.IsHouseSystemEnabled
                };
            // As with the other mappings, a null result here stands for input that failed
            // IsNotNull.
            return default;
        }

        public static SchoolNewsEntity ToEntity(this SchoolNewsApi api)
        {
            // CreatedDate and UpdatedDate are both copied as the server sent them, and the three
            // link fields stay separate rather than being merged into one.
            if (api.IsNotNull())
                return new SchoolNewsEntity
                {
                    Id = api.Id,
                    Title = api.Title,
                    Message = api.Message,
                    ImageFileName = api.ImageFileName,
                    Link = api.Link,
                    LinkTwo = api.LinkTwo,
                    LinkThree = api.LinkThree,
                    EmailAddress = api.EmailAddress,
                    PhoneNumber = api.PhoneNumber,
                    IsHeadline = api.IsHeadline,
                    CreatedDate = api.CreatedDate,
                    UpdatedDate = api.UpdatedDate
                };
            return default;
        }

        public static List<SchoolNewsEntity> ToEntities(this IEnumerable<SchoolNewsApi> apis)
        {
            // Same list rule as the menu items: an empty list when IsNullOrEmpty holds, and a null
            // entry for each null element.
            if (apis.IsNullOrEmpty()) return [];
            // The returned list is a new object each time, so callers may add or remove entries
            // without changing apis.
            return apis.Select(e => e.ToEntity()).ToList();
        }
    }
}
