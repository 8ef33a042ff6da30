/*
 * Wraps the app's server calls for the signed-in person. Each remote method sends a
 * token-authenticated request through the API service, turns the HTTP status into a
 * RemoteDataResultTypes value and maps any payload to a view model with AutoMapper. Reads use the
 * retrying get helpers with a fixed two-second delay and the shared OnWaitAndRetry callback; posts
 * and deletes are single calls. Only the person record, its badges and the notifications are
 * written to the local data store, and a few calls also cache counters and timestamps in Settings.
 * Most calls show a loading dialog while they run, and exceptions raised during a request become
 * an error result instead of propagating.
 */
using System.Net;
using System.Reactive;
using System.Text.Json;
using System.Web;
using AsyncAwaitBestPractices;
using AutoMapper;
using Controls.UserDialogs.Maui;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Models.Api;
using MellaLio.Mobile.Models.Enums;
using MellaLio.Mobile.Models.Mappings;
using UXDivers.Mirimex;

namespace MellaLio.Mobile.Services;

/// <summary>
/// The service keeps no state of its own beyond the three injected dependencies. Anything that
/// outlives a call is written either to the data store or to the static Settings values, so two
/// overlapping calls on the same feature write to the same places.
/// </summary>
public class PersonService : IPersonService
{
    #region Private Members

    /// <summary>
    /// Used for every conversion into a view model. The API-to-entity step used before storing data
    /// goes through the static EntityMappings instead, so a change to how rows are persisted does
    /// not happen here.
    /// </summary>
    private readonly IMapper _mapper;
    /// <summary>
    /// Local database holding the person, the person badges and the notifications. Only the Person
    /// and Notifications regions read or write it; every other region returns data straight from
    /// the server without caching it.
    /// </summary>
    private readonly IDataStore _dataStore;
    /// <summary>
    /// Issues every HTTP request. The code here reads StatusCode, Item or Items from what comes
    /// back and does not expect an exception for a non-success status; thrown exceptions are
    /// handled by each method's catch block.
    /// </summary>
    private readonly IApiService _apiService;

    #endregion

    #region Constructors

    /// <summary>
    /// Stores the injected mapper, data store and API service unchanged. No argument is checked, so
    /// the container must supply all three before any method is called.
    /// </summary>
    public PersonService(IMapper mapper, IDataStore dataStore, IApiService apiService)
    {
        _mapper = mapper;
        _dataStore = dataStore;
        _apiService = apiService;
    }    

    #endregion     

    #region Methods

    #region Person

    /// <summary>
    /// Reads the stored person for the given school code and maps it to a view. Nothing goes to the
    /// server, so the result is only as fresh as the last successful SaveRemotePerson run.
    /// </summary>
    public async Task<PersonView> GetLocalPersonView(string schoolCode)
    {
        // Because of ConfigureAwait(false), the mapping below may run on a thread-pool thread. It
        // does not touch the UI, so that is acceptable.
        var person = await _dataStore.GetPerson(schoolCode).ConfigureAwait(false);

        // When no stored person matches the school code, the method returns null instead of an
        // empty view, so callers must check for null before binding.
        if (person.IsNull())
            return null;

        return _mapper.Map<PersonView>(person);
    }

    /// <summary>
    /// Maps every stored badge row to a view, with no null check and no remote call. Without
    /// ConfigureAwait here, the continuation returns to the caller's context, unlike most other
    /// awaits in this class.
    /// </summary>
    public async Task<List<PersonBadgeView>> GetPersonBadgesView()
    {
        var badges = await _dataStore.GetPersonBadges();
        return _mapper.Map<List<PersonBadgeView>>(badges);
    }

    /// <summary>
    /// Refreshes the person from the server by delegating to SaveRemotePerson. The flag only
    /// decides whether a loading dialog covers the call; the result and the side effects are the
    /// same either way.
    /// </summary>
    public async Task<RemoteDataResult<Person>> GetRemotePerson(bool showLoading = false)
    {
        if (showLoading)
        {
            // The dialog is disposed when the using block exits. That happens after
            // SaveRemotePerson finishes, including when it returns an error result, because that
            // method handles its own exceptions.
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                return await SaveRemotePerson().ConfigureAwait(false);
            }
        }
        else
        {
            return await SaveRemotePerson().ConfigureAwait(false);
        }
    }    

    /// <summary>
    /// Fetches the person identity and writes it to the local store only when the server copy is
    /// newer than the last one saved. In that case it stores the person, rebuilds the badge table
    /// and advances Settings.IdLastUpdatedDate. Failures leave both the stored data and the stamp
    /// untouched, so the next call tries again.
    /// </summary>
    private async Task<RemoteDataResult<Person>> SaveRemotePerson()
    {
        try
        {
            // The delay function ignores its attempt argument, so every wait is the same two
            // seconds. The count of 2 and the OnWaitAndRetry callback are passed as they are in
            // every other retrying get in this class.
            var response = await _apiService.TokenGetAndRetryItemAsync<PersonIdentity>(new("/person/identity"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

            if (response.StatusCode.IsSuccessCode())
            {
                // The local stamp is the server's LastUpdatedDate from the last full save. If the
                // server sends a LastUpdatedDate that is no later than the stamp, nothing is
                // written and the stored copy is treated as current. With equal stamps this branch
                // is taken; with a server stamp one second newer, the method falls through and
                // saves.
                if (Settings.IdLastUpdatedDate >= response.Item.LastUpdatedDate)
                {
                    // Returns the stored person for the current school code instead of the fresh
                    // payload. The server copy is discarded in this branch, even though it has
                    // already been downloaded.
                    return new RemoteDataResult<Person> { Response = RemoteDataResultTypes.Success, Item = await _dataStore.GetPerson(Settings.SchoolCode).ConfigureAwait(false) };
                }

                // The entity combines the server identity with the current school code and access
                // token from Settings. Those two values must already be set when this runs, or the
                // stored row carries whatever Settings held at that moment.
                var person = EntityMappings.ToEntity(response.Item, Settings.SchoolCode, Settings.AccessToken);
                // The person is saved before the badges are touched. If this save throws, the
                // catch returns Error, the badges stay as they were and the stamp is not advanced.
                await _dataStore.SavePerson(person).ConfigureAwait(false);

                // Save person badges
                await _dataStore.ClearTable<Models.PersonBadge>().ConfigureAwait(false);
                // The badge table was emptied just above whatever the payload holds. When
                // HasBadges is false, the person ends up with no stored badges rather than keeping
                // the old ones.
                if (response.Item.HasBadges)
                {
                    var personBadges = EntityMappings.ToEntities(response.Item.Badges);
                    await _dataStore.AddPersonBadges(personBadges).ConfigureAwait(false);
                }

                // The stamp is advanced only after the person and badges are written. If any of
                // those writes throws, the catch skips this line, and the next call sees an older
                // stamp and redoes the full save.
                Settings.IdLastUpdatedDate = response.Item.LastUpdatedDate;
                return new RemoteDataResult<Person> { Response = RemoteDataResultTypes.Success, Item = person };
            }
            else
            {
                // Failure results carry a new, empty Person rather than null, so callers can read
                // Item without a null check, but they must look at Response before trusting its
                // contents.
                var result = new RemoteDataResult<Person> { Item = new() };
                switch (response.StatusCode)
                {
                    case HttpStatusCode.Unauthorized:
                        result.Response = RemoteDataResultTypes.Unauthorized;
                        break;
                    case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                        result.Response = RemoteDataResultTypes.AppUpdateRequired;
                        break;
                    default:
                        result.Response = RemoteDataResultTypes.Error;
                        break;
                }

                return result;
            }            
        }
        catch (Exception ex)
        {
            // Any exception, whether from the request, the mapping or a store write, becomes an
            // Error result with an empty Person. The exception itself is not passed on to the
            // caller.
            var message = ex.Message;
            return new RemoteDataResult<Person> { Response = RemoteDataResultTypes.Error, Item = new() };
        }
    }     

    #endregion

    #region Notifications

    /// <summary>
    /// Asks the server for the unread notification count and caches it in Settings. Only the status
    /// is returned, so callers read the count back from Settings afterwards.
    /// </summary>
    public async Task<RemoteDataResultTypes> GetUnreadNotificationsCount()
    {
        try
        {
            var response = await _apiService.TokenGetAndRetryIntAsync(new("/personnotification/unread"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

            if (response.StatusCode.IsSuccessCode())
            {
                // The flag is derived from the count: 3 unread gives true, 0 gives false. A zero
                // or negative count clears the flag, while the raw number is stored unchanged on
                // the next line.
                Settings.HasUnreadNotifications = response.Item > 0;
                Settings.UnreadNotifications = response.Item;
                // Recorded in UTC, so comparisons against this stamp must also use UTC. It is
                // written only on success; a failed check leaves the previous time in place.
                Settings.LastNotificationsCheck = DateTime.UtcNow;
                return RemoteDataResultTypes.Success;
            }
            else
            {
                // The failure statuses map the same way as in the other methods: 401 becomes
                // Unauthorized, Gone becomes AppUpdateRequired and anything else becomes Error.
                // None of the failure paths touches Settings.
                switch (response.StatusCode)
                {
                    case HttpStatusCode.Unauthorized:
                        return RemoteDataResultTypes.Unauthorized;
                    case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                        return RemoteDataResultTypes.AppUpdateRequired;
                    default:
                        return RemoteDataResultTypes.Error;
                }
            }
        }
        catch (Exception ex)
        {
            return RemoteDataResultTypes.Error;
        }
    }

    /// <summary>
    /// Chooses between a full and an incremental notification sync based on the newest notification
    /// date already stored. Either way, the result is only the status; the notifications themselves
    /// are read later through the local view methods.
    /// </summary>
    public async Task<RemoteDataResultTypes> GetRemotePersonNotifications(bool showLoading = false)
    {
        // Check for last notification.
        // If nothing saved, it needs to return all the notifications
        // If there are notifications save, return notifications for a given date

        var lastNotificationDate = await _dataStore.GetLastPersonNotificationDate().ConfigureAwait(false);
        // An empty store yields no date, so the full download runs, and the loading flag is passed
        // along unchanged. The incremental overload is never called without a date.
        if (!lastNotificationDate.HasValue)
        {
            return await GetAllRemotePersonNotifications(showLoading).ConfigureAwait(false);
        }

        // The dialog wraps only the incremental request. The store lookup above runs before any
        // dialog appears.
        if (showLoading)
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                return await SaveRemotePersonNotifications(lastNotificationDate.Value).ConfigureAwait(false);
            }
        }
        else
        {
            return await SaveRemotePersonNotifications(lastNotificationDate.Value).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Forces a full notification download regardless of what is stored. It is also the path
    /// GetRemotePersonNotifications falls back to when the store holds no notifications yet.
    /// </summary>
    public async Task<RemoteDataResultTypes> GetAllRemotePersonNotifications(bool showLoading = false)
    {
        if (showLoading)
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                return await SaveRemotePersonNotifications().ConfigureAwait(false);
            }
        }
        else
        {
            return await SaveRemotePersonNotifications().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Full sync: downloads every notification for the person and replaces the local table with
    /// them. On any failure the old table is left as it was.
    /// </summary>
    private async Task<RemoteDataResultTypes> SaveRemotePersonNotifications()
    {
        try
        {
            // The endpoint takes no date, so the server decides how many notifications a full
            // download returns.
            var response = await _apiService.TokenGetAndRetryItemsAsync<Models.Api.PersonNotification>(new("/personnotification"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

            if (response.StatusCode.IsSuccessCode())
            {
                // The API models are converted to storage entities before the table is cleared. If
                // this conversion throws, the catch returns Error while the stored notifications
                // are still intact.
                var notifications = EntityMappings.ToEntities(response.Items);

                // The table is cleared only after a success status, and even when the server
                // returns nothing. An empty download therefore empties the local notifications
                // instead of keeping stale ones.
                await _dataStore.ClearTable<Models.PersonNotification>().ConfigureAwait(false);
                if (notifications.IsNotNullOrEmpty())
                {
                    await _dataStore.AddPersonNotifications(notifications).ConfigureAwait(false);
                }

                return RemoteDataResultTypes.Success;
            }
            else
            {
                switch (response.StatusCode)
                {
                    case HttpStatusCode.Unauthorized:
                        return RemoteDataResultTypes.Unauthorized;
                    case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                        return RemoteDataResultTypes.AppUpdateRequired;
                    default:
                        return RemoteDataResultTypes.Error;
                }
            }
        }
        catch (Exception ex)
        {
            return RemoteDataResultTypes.Error;
        }
    }

    /// <summary>
    /// Incremental sync: requests only notifications newer than the given date, as judged by the
    /// server, and appends them to the local table. Nothing stored is removed or replaced here.
    /// </summary>
    private async Task<RemoteDataResultTypes> SaveRemotePersonNotifications(DateTime lastNotificationDate)
    {
        try
        {
            // The date travels as its Ticks value, the count of 100-nanosecond intervals since
            // midnight of year 1. The DateTime Kind is not encoded, so the server must read the
            // number in the same time basis the stored dates use.
            var response = await _apiService.TokenGetAndRetryItemsAsync<Models.Api.PersonNotification>(new($"/personnotification/{lastNotificationDate.Ticks}"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

            if (response.StatusCode.IsSuccessCode())
            {
                var notifications = EntityMappings.ToEntities(response.Items);
                // When nothing new comes back, the store is not touched and the call still reports
                // Success.
                if (notifications.IsNotNullOrEmpty())
                {
                    await _dataStore.AddPersonNotifications(notifications).ConfigureAwait(false);
                }

                return RemoteDataResultTypes.Success;
            }
            else
            {
                switch (response.StatusCode)
                {
                    case HttpStatusCode.Unauthorized:
                        return RemoteDataResultTypes.Unauthorized;
                    case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                        return RemoteDataResultTypes.AppUpdateRequired;
                    default:
                        return RemoteDataResultTypes.Error;
                }
            }
        }
        catch (Exception ex)
        {
            return RemoteDataResultTypes.Error;
        }
    }

    /// <summary>
    /// Maps every stored notification to a view without calling the server. To see new items,
    /// callers must run one of the sync methods first.
    /// </summary>
    public async Task<IList<PersonNotificationView>> GetLocalPersonNotificationsView()
    {
        var notifications = await _dataStore.GetPersonNotifications().ConfigureAwait(false);
        return _mapper.Map<List<PersonNotificationView>>(notifications);    
    }

    /// <summary>
    /// Same mapping as the full list, but the set of rows comes from the data store's recent query,
    /// so which notifications count as recent is decided there.
    /// </summary>
    public async Task<IList<PersonNotificationView>> GetLocalRecentPersonNotificationsView()
    {
        var notifications = await _dataStore.GetRecentPersonNotifications().ConfigureAwait(false);
        return _mapper.Map<List<PersonNotificationView>>(notifications);
    }

    #endregion

    #region Points/Leaderboard

    /// <summary>
    /// Loads the person's points for the period and maps them for display. The loading dialog
    /// always shows, and nothing is cached locally.
    /// </summary>
    public async Task<RemoteDataResult<PersonPointView>> GetRemotePersonPoints()
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var response = await _apiService.TokenGetAndRetryItemsAsync<PersonPoint>(new("/points/period"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    // AutoMapper runs inside Task.Run so that mapping a large list does not occupy
                    // the calling thread. The result is materialized with ToList on the next line,
                    // so the returned list does not re-run the mapping when enumerated.
                    var points = await Task.Run(() => _mapper.Map<IEnumerable<PersonPointView>>(response.Items)).ConfigureAwait(false);
                    return new RemoteDataResult<PersonPointView> { Response = RemoteDataResultTypes.Success, Items = points.ToList() };
                }
                else
                {
                    // Failure results carry an empty list, so list pages can bind Items directly
                    // and show nothing. Response is what tells an empty success apart from a
                    // failure.
                    var result = new RemoteDataResult<PersonPointView> { Items = [] };
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;
                        case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                            result.Response = RemoteDataResultTypes.AppUpdateRequired;
                            break;
                        default:
                            result.Response = RemoteDataResultTypes.Error;
                            break;
                    }

                    return result;
                }
            }
        }
        catch (Exception ex)
        {
            // Exceptions thrown inside the using block dispose the dialog before this catch runs,
            // so the loading indicator is gone by the time the error result is returned.
            var message = ex.Message;
            return new RemoteDataResult<PersonPointView> { Response = RemoteDataResultTypes.Error, Items = [] };
        }
    }

    /// <summary>
    /// Fetches the person's point summary and copies its headline numbers into Settings for the
    /// profile screen. There is no loading dialog, so this can run in the background.
    /// </summary>
    public async Task<RemoteDataResult<PersonPeriodPointSummaryView>> GetRemotePointsSummary()
    {
        try
        {
            var response = await _apiService.TokenGetAndRetryItemAsync<PersonPeriodPointSummary>(new("/points/individual"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

            if (response.StatusCode.IsSuccessCode())
            {
                var pointsSummary = await Task.Run(() => _mapper.Map<PersonPeriodPointSummaryView>(response.Item)).ConfigureAwait(false);

                //Save these stats for the profile
                Settings.TotalPoints = pointsSummary.TotalPoints;
                Settings.StarRank = pointsSummary.StarRank;
                // The server's PointsRemaining is kept under the name AvailablePoints. Code that
                // reads Settings sees that name, not the one on the view model.
                Settings.AvailablePoints = pointsSummary.PointsRemaining;
                // The UTC time of the last successful summary fetch. Like the values above it, it
                // is written only on success, so failed calls leave the previous figures and time
                // in place.
                Settings.LastPointsCheck = DateTime.UtcNow;

                return new RemoteDataResult<PersonPeriodPointSummaryView> { Response = RemoteDataResultTypes.Success, Item = pointsSummary };
            }
            else
            {
                // A failure returns a new, default summary view, not null. Its totals are whatever
                // the view's defaults are, and Settings is left unchanged.
                var result = new RemoteDataResult<PersonPeriodPointSummaryView> { Item = new PersonPeriodPointSummaryView() };
                switch (response.StatusCode)
                {
                    case HttpStatusCode.Unauthorized:
                        result.Response = RemoteDataResultTypes.Unauthorized;
                        break;
                    case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                        result.Response = RemoteDataResultTypes.AppUpdateRequired;
                        break;
                    default:
                        result.Response = RemoteDataResultTypes.Error;
                        break;
                }

                return result;
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<PersonPeriodPointSummaryView> { Response = RemoteDataResultTypes.Error, Item = new PersonPeriodPointSummaryView() };
        }
    }

    /// <summary>
    /// Lists the discounts available to the person, mapped to views for display. The loading dialog
    /// covers both the request and the mapping.
    /// </summary>
    public async Task<RemoteDataResult<SchoolDiscountView>> GetRemotePersonDiscounts()
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                // The request is sent on the person's token, so the server decides which school's
                // discounts apply. No school code is added to the path.
                var response = await _apiService.TokenGetAndRetryItemsAsync<SchoolDiscount>(new("/person/discounts"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    var discounts = await Task.Run(() => _mapper.Map<IEnumerable<SchoolDiscountView>>(response.Items)).ConfigureAwait(false);
                    return new RemoteDataResult<SchoolDiscountView> { Response = RemoteDataResultTypes.Success, Items = discounts.ToList() };
                }
                else
                {
                    var result = new RemoteDataResult<SchoolDiscountView> { Items = [] };
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;
                        case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                            result.Response = RemoteDataResultTypes.AppUpdateRequired;
                            break;
                        default:
                            result.Response = RemoteDataResultTypes.Error;
                            break;
                    }

                    return result;
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<SchoolDiscountView> { Response = RemoteDataResultTypes.Error, Items = [] };
        }
    }

    /// <summary>
    /// Individual leaderboard. This method and the grade, group and house variants differ only in
    /// the path segment; each returns the entries in the order the server sends them.
    /// </summary>
    public async Task<RemoteDataResult<LeaderboardView>> GetRemoteLeaderboard()
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var response = await _apiService.TokenGetAndRetryItemsAsync<Leaderboard>(new("/leaderboard/individual"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    // The entries are mapped and copied into a list in the server's order. No
                    // sorting or ranking happens on the device.
                    var points = await Task.Run(() => _mapper.Map<IEnumerable<LeaderboardView>>(response.Items)).ConfigureAwait(false);
                    return new RemoteDataResult<LeaderboardView> { Response = RemoteDataResultTypes.Success, Items = points.ToList() };
                }
                else
                {
                    var result = new RemoteDataResult<LeaderboardView> { Items = [] };
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;
                        case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                            result.Response = RemoteDataResultTypes.AppUpdateRequired;
                            break;
                        default:
                            result.Response = RemoteDataResultTypes.Error;
                            break;
                    }

                    return result;
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<LeaderboardView> { Response = RemoteDataResultTypes.Error, Items = [] };
        }
    }

    /// <summary>
    /// Grade-level leaderboard. It has the same result shape and failure handling as the individual
    /// board, so one page can display any of the four.
    /// </summary>
    public async Task<RemoteDataResult<LeaderboardView>> GetRemoteGradeLeaderboard()
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var response = await _apiService.TokenGetAndRetryItemsAsync<Leaderboard>(new("/leaderboard/grade"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    // The leaderboard rows are mapped to the same view type used by the individual
                    // board, so one template can render every variant.
                    var points = await Task.Run(() => _mapper.Map<IEnumerable<LeaderboardView>>(response.Items)).ConfigureAwait(false);
                    return new RemoteDataResult<LeaderboardView> { Response = RemoteDataResultTypes.Success, Items = points.ToList() };
                }
                else
                {
                    var result = new RemoteDataResult<LeaderboardView> { Items = [] };
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;
                        case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                            result.Response = RemoteDataResultTypes.AppUpdateRequired;
                            break;
                        default:
                            result.Response = RemoteDataResultTypes.Error;
                            break;
                    }

                    return result;
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<LeaderboardView> { Response = RemoteDataResultTypes.Error, Items = [] };
        }
    }

    /// <summary>
    /// Group leaderboard. A failed request returns an empty list with the mapped status, never
    /// null.
    /// </summary>
    public async Task<RemoteDataResult<LeaderboardView>> GetRemoteGroupLeaderboard()
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var response = await _apiService.TokenGetAndRetryItemsAsync<Leaderboard>(new("/leaderboard/group"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    // The group rows map to the same view type as the other boards, so a page can
                    // switch between them without a separate template.
                    var points = await Task.Run(() => _mapper.Map<IEnumerable<LeaderboardView>>(response.Items)).ConfigureAwait(false);
                    return new RemoteDataResult<LeaderboardView> { Response = RemoteDataResultTypes.Success, Items = points.ToList() };
                }
                else
                {
                    var result = new RemoteDataResult<LeaderboardView> { Items = [] };
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;
                        case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                            result.Response = RemoteDataResultTypes.AppUpdateRequired;
                            break;
                        default:
                            result.Response = RemoteDataResultTypes.Error;
                            break;
                    }

                    return result;
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<LeaderboardView> { Response = RemoteDataResultTypes.Error, Items = [] };
        }
    }
    
    /// <summary>
    /// House leaderboard, the last of the four variants. It has the same loading dialog, retry
    /// setup and status mapping as the others.
    /// </summary>
    public async Task<RemoteDataResult<LeaderboardView>> GetRemoteHouseLeaderboard()
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var response = await _apiService.TokenGetAndRetryItemsAsync<Leaderboard>(new("/leaderboard/house"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    // The house rows are converted like the other leaderboards, so a change to the
                    // leaderboard view mapping affects all four methods at once.
                    var points = await Task.Run(() => _mapper.Map<IEnumerable<LeaderboardView>>(response.Items)).ConfigureAwait(false);
                    return new RemoteDataResult<LeaderboardView> { Response = RemoteDataResultTypes.Success, Items = points.ToList() };
                }
                else
                {
                    var result = new RemoteDataResult<LeaderboardView> { Items = [] };
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;
                        case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                            result.Response = RemoteDataResultTypes.AppUpdateRequired;
                            break;
                        default:
                            result.Response = RemoteDataResultTypes.Error;
                            break;
                    }

                    return result;
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<LeaderboardView> { Response = RemoteDataResultTypes.Error, Items = [] };
        }
    }

    #endregion

    #region Rewards

    /// <summary>
    /// Lists the rewards together with the person's eligibility for each. Unlike most list calls,
    /// it shows no loading dialog, so the caller must provide any progress display.
    /// </summary>
    public async Task<RemoteDataResult<PersonRewardEligibilityView>> GetRemoteRewards()
    {
        try
        {
            var result = await _apiService.TokenGetAndRetryItemsAsync<PersonRewardEligibility>(new("/rewards/list"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);
            // Both names refer to the same response object; the rest of the method reads it
            // through response.
            var response = result;

            if (response.StatusCode.IsSuccessCode())
            {
                // Each eligibility row becomes a view that RedeemReward later takes as its
                // argument, so the RewardCode must come through this mapping intact.
                var rewards = await Task.Run(() => _mapper.Map<IEnumerable<PersonRewardEligibilityView>>(response.Items)).ConfigureAwait(false);
                return new RemoteDataResult<PersonRewardEligibilityView> { Response = RemoteDataResultTypes.Success, Items = rewards.ToList() };
            }
            else
            {
                var resultReward = new RemoteDataResult<PersonRewardEligibilityView> { Items = [] };
                switch (response.StatusCode)
                {
                    case HttpStatusCode.Unauthorized:
                        resultReward.Response = RemoteDataResultTypes.Unauthorized;
                        break;
                    case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                        resultReward.Response = RemoteDataResultTypes.AppUpdateRequired;
                        break;
                    default:
                        resultReward.Response = RemoteDataResultTypes.Error;
                        break;
                }

                return resultReward;
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<PersonRewardEligibilityView> { Response = RemoteDataResultTypes.Error, Items = [] };
        }
    }

    /// <summary>
    /// Asks the server to redeem one unit of the chosen reward. The result's Item is always a
    /// message meant for the user: the server's text, or a fixed apology when none is available.
    /// </summary>
    public async Task<RemoteDataResult<string>> RedeemReward(PersonRewardEligibilityView reward)
    {
        // This single message serves both the thrown-exception path and a failed response with no
        // text, so the user sees the same wording in both cases.
        var defaultErrorMessage = "Sorry, there was an issue redeeming this reward. Please try again or contact your school for assistance";
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                // Only the reward code from the view is sent, and the quantity is always 1.
                // Redeeming several units means calling this method several times.
                var redemption = new PersonRewardRedemption
                {
                    Reward = new(reward.RewardCode),
                    Quantity = 1
                };

                // A post, so there is no retry and no wait callback. One failed attempt goes
                // straight to the error branch, which avoids submitting the same redemption twice
                // from this side.
                var response = await _apiService.PostTokenStringAsync(new("/rewards/redeem"), redemption).ConfigureAwait(false);



                if (response.StatusCode.IsSuccessCode())
                {
                    // On success, the server's reply text is returned as the item for display; no
                    // local state changes.
                    return new RemoteDataResult<string> { Response = RemoteDataResultTypes.Success, Item = response.Item };
                }
                else
                {
                    var result = new RemoteDataResult<string> { Response = RemoteDataResultTypes.Error };
                    // Only a null reply triggers the fallback. Any text the server sends,
                    // including an empty string, is shown as it is.
                    if(response.Item.IsNull())
                    {
                        result.Item = defaultErrorMessage;
                    }
                    else
                    {
                        result.Item = response.Item;
                    }
                    return result;
                }
            }
        }
        catch (Exception ex)
        {
            // A thrown exception hides its details from the user and returns the fixed apology,
            // with the status set to Error.
            return new RemoteDataResult<string> { Response = RemoteDataResultTypes.Error, Item = defaultErrorMessage };
        }
    }

    /// <summary>
    /// Lists the person's past redemptions. The views produced here are what CancelRewardRedemption
    /// takes, so the Id field must come through the mapping.
    /// </summary>
    public async Task<RemoteDataResult<PersonRewardRedemptionView>> GetRemoteRedemptions()
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var response = await _apiService.TokenGetAndRetryItemsAsync<PersonRewardRedemption>(new("/rewards/redemptions/list"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    var redemptions = await Task.Run(() => _mapper.Map<IEnumerable<PersonRewardRedemptionView>>(response.Items)).ConfigureAwait(false);
                    return new RemoteDataResult<PersonRewardRedemptionView> { Response = RemoteDataResultTypes.Success, Items = redemptions.ToList() };
                }
                else
                {
                    var result = new RemoteDataResult<PersonRewardRedemptionView> { Items = [] };
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;
                        case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                            result.Response = RemoteDataResultTypes.AppUpdateRequired;
                            break;
                        default:
                            result.Response = RemoteDataResultTypes.Error;
                            break;
                    }

                    return result;
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<PersonRewardRedemptionView> { Response = RemoteDataResultTypes.Error, Items = [] };
        }
    }

    /// <summary>
    /// Cancels a redemption by id and reports only success or Error. A 401 or 410 is not told apart
    /// from other failures here, unlike in the get methods.
    /// </summary>
    public async Task<RemoteDataResultTypes> CancelRewardRedemption(PersonRewardRedemptionView redemption)
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var response = await _apiService.DeleteTokenAsync(new($"/rewards/cancel/{redemption.Id}")).ConfigureAwait(false);
                // DeleteTokenAsync returns the status code itself rather than a wrapper, so the
                // check is made directly on it.
                if (response.IsSuccessCode())
                    return RemoteDataResultTypes.Success;
                return RemoteDataResultTypes.Error;
            }
        }
        catch
        {
            return RemoteDataResultTypes.Error;
        }
    }

    #endregion

    #region Class/Groups/Houses

    /// <summary>
    /// Lists the person's classes for display. There is no local caching, so each call costs one
    /// request with the loading dialog shown.
    /// </summary>
    public async Task<RemoteDataResult<ClassView>> GetRemoteClasses()
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var response = await _apiService.TokenGetAndRetryItemsAsync<Class>(new("/classes"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    // Classes are mapped off the calling thread and turned into a list, so the
                    // returned Items is a fixed snapshot.
                    var classes = await Task.Run(() => _mapper.Map<IEnumerable<ClassView>>(response.Items)).ConfigureAwait(false);
                    return new RemoteDataResult<ClassView> { Response = RemoteDataResultTypes.Success, Items = classes.ToList() };
                }
                else
                {
                    var result = new RemoteDataResult<ClassView> { Items = [] };
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;
                        case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                            result.Response = RemoteDataResultTypes.AppUpdateRequired;
                            break;
                        default:
                            result.Response = RemoteDataResultTypes.Error;
                            break;
                    }

                    return result;
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<ClassView> { Response = RemoteDataResultTypes.Error, Items = [] };
        }
    }

    /// <summary>
    /// Lists the person's groups as display views. The server's group summaries are mapped to
    /// GroupDisplayView.
    /// </summary>
    public async Task<RemoteDataResult<GroupDisplayView>> GetRemoteGroups()
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var response = await _apiService.TokenGetAndRetryItemsAsync<GroupSummary>(new("/groups"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    var groups = await Task.Run(() => _mapper.Map<IEnumerable<GroupDisplayView>>(response.Items)).ConfigureAwait(false);
                    return new RemoteDataResult<GroupDisplayView> { Response = RemoteDataResultTypes.Success, Items = groups.ToList() };
                }
                else
                {
                    var result = new RemoteDataResult<GroupDisplayView> { Items = [] };
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;
                        case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                            result.Response = RemoteDataResultTypes.AppUpdateRequired;
                            break;
                        default:
                            result.Response = RemoteDataResultTypes.Error;
                            break;
                    }

                    return result;
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<GroupDisplayView> { Response = RemoteDataResultTypes.Error, Items = [] };
        }
    }

    /// <summary>
    /// Lists houses and maps them to the same GroupDisplayView used for groups, so group and house
    /// pages can share one item template.
    /// </summary>
    public async Task<RemoteDataResult<GroupDisplayView>> GetRemoteHouses()
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var response = await _apiService.TokenGetAndRetryItemsAsync<HouseSummary>(new("/houses"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    // A house summary becomes a GroupDisplayView here. The house-to-group mapping
                    // must exist in the AutoMapper profile, or this throws and the catch returns
                    // Error.
                    var groups = await Task.Run(() => _mapper.Map<IEnumerable<GroupDisplayView>>(response.Items)).ConfigureAwait(false);
                    return new RemoteDataResult<GroupDisplayView> { Response = RemoteDataResultTypes.Success, Items = groups.ToList() };
                }
                else
                {
                    var result = new RemoteDataResult<GroupDisplayView> { Items = [] };
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;
                        case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                            result.Response = RemoteDataResultTypes.AppUpdateRequired;
                            break;
                        default:
                            result.Response = RemoteDataResultTypes.Error;
                            break;
                    }

                    return result;
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<GroupDisplayView> { Response = RemoteDataResultTypes.Error, Items = [] };
        }
    }

    #endregion

    #region Activity

    /// <summary>
    /// Lists the activities offered to the person. Sign-up state is loaded separately through
    /// GetRemoteActivitySignUps.
    /// </summary>
    public async Task<RemoteDataResult<ActivityView>> GetRemoteActivities()
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var response = await _apiService.TokenGetAndRetryItemsAsync<Activity>(new("/activities/person"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    var activities = await Task.Run(() => _mapper.Map<IEnumerable<ActivityView>>(response.Items)).ConfigureAwait(false);
                    return new RemoteDataResult<ActivityView> { Response = RemoteDataResultTypes.Success, Items = activities.ToList() };
                }
                else
                {
                    var result = new RemoteDataResult<ActivityView> { Items = [] };
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;
                        case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                            result.Response = RemoteDataResultTypes.AppUpdateRequired;
                            break;
                        default:
                            result.Response = RemoteDataResultTypes.Error;
                            break;
                    }

                    return result;
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<ActivityView> { Response = RemoteDataResultTypes.Error, Items = [] };
        }
    }

    /// <summary>
    /// Lists the person's activity sign-ups. Their ids are what CancelActivitySignUp expects.
    /// </summary>
    public async Task<RemoteDataResult<ActivitySignUpView>> GetRemoteActivitySignUps()
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var response = await _apiService.TokenGetAndRetryItemsAsync<ActivitySignUp>(new("/activities/person/signups"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    var activities = await Task.Run(() => _mapper.Map<IEnumerable<ActivitySignUpView>>(response.Items)).ConfigureAwait(false);
                    return new RemoteDataResult<ActivitySignUpView> { Response = RemoteDataResultTypes.Success, Items = activities.ToList() };
                }
                else
                {
                    var result = new RemoteDataResult<ActivitySignUpView> { Items = [] };
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;
                        case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                            result.Response = RemoteDataResultTypes.AppUpdateRequired;
                            break;
                        default:
                            result.Response = RemoteDataResultTypes.Error;
                            break;
                    }

                    return result;
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<ActivitySignUpView> { Response = RemoteDataResultTypes.Error, Items = [] };
        }
    }
    
    /// <summary>
    /// Looks up the person's sign-up for one activity code. There is no loading dialog, so it can
    /// run alongside other loads.
    /// </summary>
    public async Task<RemoteDataResult<ActivitySignUpView>> GetRemoteActivitySignUp(string activityCode)
    {
        try
        {
            var response = await _apiService.TokenGetAndRetryItemAsync<ActivitySignUp>(new($"/activities/{activityCode}/person/signup"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

            if (response.StatusCode.IsSuccessCode())
            {
                var activity = await Task.Run(() => _mapper.Map<ActivitySignUpView>(response.Item)).ConfigureAwait(false);
                return new RemoteDataResult<ActivitySignUpView> { Response = RemoteDataResultTypes.Success, Item = activity };
            }
            else
            {
                var result = new RemoteDataResult<ActivitySignUpView> { Item = new() };
                switch (response.StatusCode)
                {
                    // This is the only get method here that reports NotFound. It lets a caller
                    // tell "not signed up" apart from a real error; the Item is still a new, empty
                    // view in that case.
                    case HttpStatusCode.NotFound:
                        result.Response = RemoteDataResultTypes.NotFound;
                        break;
                    case HttpStatusCode.Unauthorized:
                        result.Response = RemoteDataResultTypes.Unauthorized;
                        break;
                    case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                        result.Response = RemoteDataResultTypes.AppUpdateRequired;
                        break;
                    default:
                        result.Response = RemoteDataResultTypes.Error;
                        break;
                }

                return result;
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<ActivitySignUpView> { Response = RemoteDataResultTypes.Error, Item = new() };
        }
    }

    /// <summary>
    /// Signs the person up for an activity by its numeric id. Success and failure both return the
    /// server's message text as Item so the page can show it.
    /// </summary>
    public async Task<RemoteDataResult<string>> ActivitySignUp(int activityId)
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                // The sign-up records a source id derived from the current device's platform and
                // idiom, so the server can tell, for example, a phone from a tablet.
                var signUp = new ActivitySignUp(activityId, DeviceHelpers.GetSourceId(DeviceInfo.Platform, DeviceInfo.Idiom));

                var response = await _apiService.PostTokenStringAsync<ActivitySignUp>(new("/activities/person/signups/add"), signUp).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    return new RemoteDataResult<string> { Response = RemoteDataResultTypes.Success, Item = response.Item };
                }
                else
                {
                    // On failure the server's text is passed through as it is, including null,
                    // unlike RedeemReward, which substitutes a default message.
                    return new RemoteDataResult<string> { Response = RemoteDataResultTypes.Error, Item = response.Item };
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<string> { Response = RemoteDataResultTypes.Error, Item = "Sorry, there was an issue signing up for this activity. Please try again or contact your school for assistance" };
        }
    }
    
    /// <summary>
    /// Cancels an activity sign-up by id. Any non-success status, including 401, is reported as
    /// Error.
    /// </summary>
    public async Task<RemoteDataResultTypes> CancelActivitySignUp(int signUpId)
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var response = await _apiService.DeleteTokenAsync(new($"/activities/person/signups/cancel/{signUpId}")).ConfigureAwait(false);
                if (response.IsSuccessCode())
                    return RemoteDataResultTypes.Success;
                return RemoteDataResultTypes.Error;
            }
        }
        catch
        {
            return RemoteDataResultTypes.Error;
        }
    }

    #endregion

    #region Event

    /// <summary>
    /// Lists the person's event attendance summaries. Detailed attendance for one event comes from
    /// GetRemoteEventAttendance.
    /// </summary>
    public async Task<RemoteDataResult<EventAttendeeSummaryView>> GetRemoteEventSummary()
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var response = await _apiService.TokenGetAndRetryItemsAsync<EventAttendeeSummary>(new("/events/person/attendance"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    var events = await Task.Run(() => _mapper.Map<IEnumerable<EventAttendeeSummaryView>>(response.Items)).ConfigureAwait(false);
                    return new RemoteDataResult<EventAttendeeSummaryView> { Response = RemoteDataResultTypes.Success, Items = events.ToList() };
                }
                else
                {
                    var result = new RemoteDataResult<EventAttendeeSummaryView> { Items = [] };
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;
                        case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                            result.Response = RemoteDataResultTypes.AppUpdateRequired;
                            break;
                        default:
                            result.Response = RemoteDataResultTypes.Error;
                            break;
                    }

                    return result;
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<EventAttendeeSummaryView> { Response = RemoteDataResultTypes.Error, Items = [] };
        }
    }

    /// <summary>
    /// Loads the attendance records for one event code. The code is put into the path exactly as
    /// given.
    /// </summary>
    public async Task<RemoteDataResult<EventAttendeeView>> GetRemoteEventAttendance(string eventCode)
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var response = await _apiService.TokenGetAndRetryItemsAsync<EventAttendee>(new($"/events/{eventCode}/person/attendance"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    // Each attendee record becomes a view; the list keeps the server's order.
                    var events = await Task.Run(() => _mapper.Map<IEnumerable<EventAttendeeView>>(response.Items)).ConfigureAwait(false);
                    return new RemoteDataResult<EventAttendeeView> { Response = RemoteDataResultTypes.Success, Items = events.ToList() };
                }
                else
                {
                    var result = new RemoteDataResult<EventAttendeeView> { Items = [] };
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;
                        case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                            result.Response = RemoteDataResultTypes.AppUpdateRequired;
                            break;
                        default:
                            result.Response = RemoteDataResultTypes.Error;
                            break;
                    }

                    return result;
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<EventAttendeeView> { Response = RemoteDataResultTypes.Error, Items = [] };
        }
    }

    /// <summary>
    /// Lists the person's event tickets as views, with the same empty-list and status handling as
    /// the other list calls.
    /// </summary>
    public async Task<RemoteDataResult<TicketView>> GetRemoteTickets()
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var response = await _apiService.TokenGetAndRetryItemsAsync<Ticket>(new("/events/tickets"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    var tickets = await Task.Run(() => _mapper.Map<IEnumerable<TicketView>>(response.Items)).ConfigureAwait(false);
                    return new RemoteDataResult<TicketView> { Response = RemoteDataResultTypes.Success, Items = tickets.ToList() };
                }
                else
                {
                    var result = new RemoteDataResult<TicketView> { Items = [] };
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;
                        case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                            result.Response = RemoteDataResultTypes.AppUpdateRequired;
                            break;
                        default:
                            result.Response = RemoteDataResultTypes.Error;
                            break;
                    }

                    return result;
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<TicketView> { Response = RemoteDataResultTypes.Error, Items = [] };
        }
    }

    #endregion

    #region Behavior

    /// <summary>
    /// Lists the behavior summaries for the person. Each summary carries the code and school-year
    /// id that GetRemoteBehaviorsDetail needs.
    /// </summary>
    public async Task<RemoteDataResult<BehaviorOccurrenceSummaryView>> GetRemoteBehaviorsSummary()
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var response = await _apiService.TokenGetAndRetryItemsAsync<BehaviorOccurrenceSummary>(new("/behavior/summary"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    var summaries = await Task.Run(() => _mapper.Map<IEnumerable<BehaviorOccurrenceSummaryView>>(response.Items)).ConfigureAwait(false);
                    return new RemoteDataResult<BehaviorOccurrenceSummaryView> { Response = RemoteDataResultTypes.Success, Items = summaries.ToList() };
                }
                else
                {
                    var result = new RemoteDataResult<BehaviorOccurrenceSummaryView> { Items = [] };
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;
                        case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                            result.Response = RemoteDataResultTypes.AppUpdateRequired;
                            break;
                        default:
                            result.Response = RemoteDataResultTypes.Error;
                            break;
                    }

                    return result;
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<BehaviorOccurrenceSummaryView> { Response = RemoteDataResultTypes.Error, Items = [] };
        }
    }

    /// <summary>
    /// Loads the individual behavior occurrences behind one summary row. The caller passes the
    /// summary itself rather than separate ids.
    /// </summary>
    public async Task<RemoteDataResult<BehaviorOccurrenceView>> GetRemoteBehaviorsDetail(BehaviorOccurrenceSummaryView summary)
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                // Both the behavior code and the school-year id come from the summary and are
                // interpolated straight into the path, so a summary with unset values requests a
                // path the server may not recognize.
                var response = await _apiService.TokenGetAndRetryItemsAsync<BehaviorOccurrence>(new($"/behavior/detail/{summary.BehaviorCode}/{summary.SchoolYearId}"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    var occurrence = await Task.Run(() => _mapper.Map<IEnumerable<BehaviorOccurrenceView>>(response.Items)).ConfigureAwait(false);
                    return new RemoteDataResult<BehaviorOccurrenceView> { Response = RemoteDataResultTypes.Success, Items = occurrence.ToList() };
                }
                else
                {
                    var result = new RemoteDataResult<BehaviorOccurrenceView> { Items = [] };
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;
                        case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                            result.Response = RemoteDataResultTypes.AppUpdateRequired;
                            break;
                        default:
                            result.Response = RemoteDataResultTypes.Error;
                            break;
                    }

                    return result;
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<BehaviorOccurrenceView> { Response = RemoteDataResultTypes.Error, Items = [] };
        }
    }

    #endregion

    #region Intervention

    /// <summary>
    /// Lists the person's intervention attendance summaries. The string is interpolated but
    /// contains no placeholders, so the path is fixed.
    /// </summary>
    public async Task<RemoteDataResult<InterventionAttendeeSummaryView>> GetRemoteInterventionSummary()
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var response = await _apiService.TokenGetAndRetryItemsAsync<InterventionAttendeeSummary>(new($"/intervention/person/attendees"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    var interventions = await Task.Run(() => _mapper.Map<IEnumerable<InterventionAttendeeSummaryView>>(response.Items)).ConfigureAwait(false);
                    return new RemoteDataResult<InterventionAttendeeSummaryView> { Response = RemoteDataResultTypes.Success, Items = interventions.ToList() };
                }
                else
                {
                    var result = new RemoteDataResult<InterventionAttendeeSummaryView> { Items = [] };
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;
                        case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                            result.Response = RemoteDataResultTypes.AppUpdateRequired;
                            break;
                        default:
                            result.Response = RemoteDataResultTypes.Error;
                            break;
                    }

                    return result;
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<InterventionAttendeeSummaryView> { Response = RemoteDataResultTypes.Error, Items = [] };
        }
    }

    /// <summary>
    /// Loads the attendance entries for one intervention code. The result shape matches the event
    /// and flex attendance calls.
    /// </summary>
    public async Task<RemoteDataResult<InterventionAttendeeView>> GetRemoteInterventionAttendance(string interventionCode)
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var response = await _apiService.TokenGetAndRetryItemsAsync<InterventionAttendee>(new($"/intervention/{interventionCode}/person/attendees"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    var interventions = await Task.Run(() => _mapper.Map<IEnumerable<InterventionAttendeeView>>(response.Items)).ConfigureAwait(false);
                    return new RemoteDataResult<InterventionAttendeeView> { Response = RemoteDataResultTypes.Success, Items = interventions.ToList() };
                }
                else
                {
                    var result = new RemoteDataResult<InterventionAttendeeView> { Items = [] };
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;
                        case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                            result.Response = RemoteDataResultTypes.AppUpdateRequired;
                            break;
                        default:
                            result.Response = RemoteDataResultTypes.Error;
                            break;
                    }

                    return result;
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<InterventionAttendeeView> { Response = RemoteDataResultTypes.Error, Items = [] };
        }
    }

    /// <summary>
    /// Lists the person's upcoming intervention sign-ups, mapped to the same view type that
    /// GetRemoteInterventionSignUpDates returns.
    /// </summary>
    public async Task<RemoteDataResult<InterventionSignUpView>> GetRemoteInterventionUpcomingPersonSignUps()
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var response = await _apiService.TokenGetAndRetryItemsAsync<InterventionSignUp>(new("/intervention/person/signups/upcoming"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    var interventions = await Task.Run(() => _mapper.Map<IEnumerable<InterventionSignUpView>>(response.Items)).ConfigureAwait(false);
                    return new RemoteDataResult<InterventionSignUpView> { Response = RemoteDataResultTypes.Success, Items = interventions.ToList() };
                }
                else
                {
                    var result = new RemoteDataResult<InterventionSignUpView> { Items = [] };
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;
                        case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                            result.Response = RemoteDataResultTypes.AppUpdateRequired;
                            break;
                        default:
                            result.Response = RemoteDataResultTypes.Error;
                            break;
                    }

                    return result;
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<InterventionSignUpView> { Response = RemoteDataResultTypes.Error, Items = [] };
        }
    }

    /// <summary>
    /// Fetches one summary object for upcoming intervention sign-ups rather than a list. A failure
    /// returns a new, empty view.
    /// </summary>
    public async Task<RemoteDataResult<InterventionUpcomingSignUpView>> GetRemoteUpcomingInterventionSignUp()
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var response = await _apiService.TokenGetAndRetryItemAsync<InterventionUpcomingSignUp>(new("/intervention/signups/upcoming"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    // Exactly one object is mapped here, even though the variable name is plural.
                    // A null Item from the server is passed to AutoMapper as it is.
                    var interventions = await Task.Run(() => _mapper.Map<InterventionUpcomingSignUpView>(response.Item)).ConfigureAwait(false);
                    return new RemoteDataResult<InterventionUpcomingSignUpView> { Response = RemoteDataResultTypes.Success, Item = interventions };
                }
                else
                {
                    var result = new RemoteDataResult<InterventionUpcomingSignUpView> { Item = new() };
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;
                        case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                            result.Response = RemoteDataResultTypes.AppUpdateRequired;
                            break;
                        default:
                            result.Response = RemoteDataResultTypes.Error;
                            break;
                    }

                    return result;
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<InterventionUpcomingSignUpView> { Response = RemoteDataResultTypes.Error, Item = new() };
        }
    }

    /// <summary>
    /// Loads the person's intervention sign-up for one day. Only the date part of the argument
    /// reaches the server.
    /// </summary>
    public async Task<RemoteDataResult<InterventionPersonSignUpDateView>> GetRemoteInterventionPersonSignUpDate(DateTime date)
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                // The path segment is a compact date with no separators: four-digit year,
                // two-digit month, two-digit day. Hours and minutes are dropped, and the current
                // culture supplies the calendar used for the digits.
                var fmtDate = date.ToString("yyyyMMdd");
                var response = await _apiService.TokenGetAndRetryItemAsync<InterventionPersonSignUpDate>(new($"/intervention/person/signups/{fmtDate}"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    var interventions = await Task.Run(() => _mapper.Map<InterventionPersonSignUpDateView>(response.Item)).ConfigureAwait(false);
                    return new RemoteDataResult<InterventionPersonSignUpDateView> { Response = RemoteDataResultTypes.Success, Item = interventions };
                }
                else
                {
                    var result = new RemoteDataResult<InterventionPersonSignUpDateView> { Item = new() };
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;
                        case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                            result.Response = RemoteDataResultTypes.AppUpdateRequired;
                            break;
                        default:
                            result.Response = RemoteDataResultTypes.Error;
                            break;
                    }

                    return result;
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<InterventionPersonSignUpDateView> { Response = RemoteDataResultTypes.Error, Item = new() };
        }
    }

    /// <summary>
    /// Lists interventions that are open for sign-up. This is the only intervention path here that
    /// uses the plural "interventions" for a list.
    /// </summary>
    public async Task<RemoteDataResult<InterventionView>> GetRemoteInterventionSignUps()
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var response = await _apiService.TokenGetAndRetryItemsAsync<Intervention>(new("/interventions/signups"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    var interventions = await Task.Run(() => _mapper.Map<IEnumerable<InterventionView>>(response.Items)).ConfigureAwait(false);
                    return new RemoteDataResult<InterventionView> { Response = RemoteDataResultTypes.Success, Items = interventions.ToList() };
                }
                else
                {
                    var result = new RemoteDataResult<InterventionView> { Items = [] };
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;
                        case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                            result.Response = RemoteDataResultTypes.AppUpdateRequired;
                            break;
                        default:
                            result.Response = RemoteDataResultTypes.Error;
                            break;
                    }

                    return result;
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<InterventionView> { Response = RemoteDataResultTypes.Error, Items = [] };
        }
    }

    /// <summary>
    /// Lists the dates on which a given intervention can be signed up for, mapped to sign-up views.
    /// </summary>
    public async Task<RemoteDataResult<InterventionSignUpView>> GetRemoteInterventionSignUpDates(string interventionCode)
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var response = await _apiService.TokenGetAndRetryItemsAsync<InterventionSignUp>(new($"/interventions/{interventionCode}/signups/dates"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    var signUps = await Task.Run(() => _mapper.Map<IEnumerable<InterventionSignUpView>>(response.Items)).ConfigureAwait(false);
                    return new RemoteDataResult<InterventionSignUpView> { Response = RemoteDataResultTypes.Success, Items = signUps.ToList() };
                }
                else
                {
                    var result = new RemoteDataResult<InterventionSignUpView> { Items = [] };
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;
                        case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                            result.Response = RemoteDataResultTypes.AppUpdateRequired;
                            break;
                        default:
                            result.Response = RemoteDataResultTypes.Error;
                            break;
                    }

                    return result;
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<InterventionSignUpView> { Response = RemoteDataResultTypes.Error, Items = [] };
        }
    }

    /// <summary>
    /// Signs the person up for an intervention, optionally on a given date; a null date is passed
    /// to the request unchanged. Both outcomes return the server's message text.
    /// </summary>
    public async Task<RemoteDataResult<string>> InterventionSignUp(string interventionCode, DateTime? date)
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                // The request carries the intervention code, the device-derived source id and the
                // optional date, in the order the constructor takes them.
                var signUp = new InterventionSignUp(interventionCode, DeviceHelpers.GetSourceId(DeviceInfo.Platform, DeviceInfo.Idiom), date);

                var response = await _apiService.PostTokenStringAsync<InterventionSignUp>(new("/interventions/person/signups/add"), signUp).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    return new RemoteDataResult<string> { Response = RemoteDataResultTypes.Success, Item = response.Item };
                }
                else
                {
                    // Failure reuses the server's reply text as Item. The page shows whatever the
                    // server sent, which may be null.
                    return new RemoteDataResult<string> { Response = RemoteDataResultTypes.Error, Item = response.Item };
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<string> { Response = RemoteDataResultTypes.Error, Item = "Sorry, there was an issue signing up. Please try again or contact your school for assistance" };
        }
    }

    /// <summary>
    /// Cancels an intervention sign-up by id. Any non-success status maps to Error, with no
    /// distinction for 401 or 410.
    /// </summary>
    public async Task<RemoteDataResultTypes> CancelInterventionSignUp(int signUpId)
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var response = await _apiService.DeleteTokenAsync(new($"/interventions/person/signups/cancel/{signUpId}")).ConfigureAwait(false);
                if (response.IsSuccessCode())
                    return RemoteDataResultTypes.Success;
                return RemoteDataResultTypes.Error;
            }
        }
        catch
        {
           return  RemoteDataResultTypes.Error;
        }
    }

    #endregion

    #region FlexSession

    /// <summary>
    /// Lists the person's flex-session attendance summaries. This and the other flex and hall-pass
    /// calls use paths starting with /api/v2, unlike the rest of the class.
    /// </summary>
    public async Task<RemoteDataResult<FlexSessionAttendeeSummaryView>> GetRemoteFlexSessionSummary()
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var response = await _apiService.TokenGetAndRetryItemsAsync<FlexSessionAttendeeSummary>(new("/api/v2/flex/person/attendees"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    var summaries = await Task.Run(() => _mapper.Map<IEnumerable<FlexSessionAttendeeSummaryView>>(response.Items)).ConfigureAwait(false);
                    return new RemoteDataResult<FlexSessionAttendeeSummaryView> { Response = RemoteDataResultTypes.Success, Items = summaries.ToList() };
                }
                else
                {
                    var result = new RemoteDataResult<FlexSessionAttendeeSummaryView> { Items = [] };
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;
                        case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                            result.Response = RemoteDataResultTypes.AppUpdateRequired;
                            break;
                        default:
                            result.Response = RemoteDataResultTypes.Error;
                            break;
                    }

                    return result;
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<FlexSessionAttendeeSummaryView> { Response = RemoteDataResultTypes.Error, Items = [] };
        }
    }

    /// <summary>
    /// Loads attendance entries for one flex session code. The code is interpolated into the path
    /// as it is.
    /// </summary>
    public async Task<RemoteDataResult<FlexSessionAttendeeView>> GetRemoteFlexSessionAttendance(string sessionCode)
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var response = await _apiService.TokenGetAndRetryItemsAsync<FlexSessionAttendee>(new($"/api/v2/flex/{sessionCode}/person/attendees"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    var attendees = await Task.Run(() => _mapper.Map<IEnumerable<FlexSessionAttendeeView>>(response.Items)).ConfigureAwait(false);
                    return new RemoteDataResult<FlexSessionAttendeeView> { Response = RemoteDataResultTypes.Success, Items = attendees.ToList() };
                }
                else
                {
                    var result = new RemoteDataResult<FlexSessionAttendeeView> { Items = [] };
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;
                        case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                            result.Response = RemoteDataResultTypes.AppUpdateRequired;
                            break;
                        default:
                            result.Response = RemoteDataResultTypes.Error;
                            break;
                    }

                    return result;
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<FlexSessionAttendeeView> { Response = RemoteDataResultTypes.Error, Items = [] };
        }
    }

    /// <summary>
    /// Lists the person's upcoming flex-session sign-ups for display.
    /// </summary>
    public async Task<RemoteDataResult<FlexSessionPersonSignUpView>> GetRemoteFlexSesionUpcomingPersonSignUps()
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var response = await _apiService.TokenGetAndRetryItemsAsync<FlexSessionPersonSignUp>(new("/api/v2/flex/person/signups/upcoming"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    var signUps = await Task.Run(() => _mapper.Map<IEnumerable<FlexSessionPersonSignUpView>>(response.Items)).ConfigureAwait(false);
                    return new RemoteDataResult<FlexSessionPersonSignUpView> { Response = RemoteDataResultTypes.Success, Items = signUps.ToList() };
                }
                else
                {
                    var result = new RemoteDataResult<FlexSessionPersonSignUpView> { Items = [] };
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;
                        case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                            result.Response = RemoteDataResultTypes.AppUpdateRequired;
                            break;
                        default:
                            result.Response = RemoteDataResultTypes.Error;
                            break;
                    }

                    return result;
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<FlexSessionPersonSignUpView> { Response = RemoteDataResultTypes.Error, Items = [] };
        }
    }

    /// <summary>
    /// Lists the sessions available for sign-up on one day. Despite returning a list, it uses the
    /// same compact date format as the intervention lookup.
    /// </summary>
    public async Task<RemoteDataResult<FlexSessionPersonSignUpDateView>> GetFlexSessionUpcomingPersonSignUpDate(DateTime date)
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                // Only the calendar day reaches the server. Two DateTime values on the same day
                // with different times produce the same request.
                var fmtDate = date.ToString("yyyyMMdd");
                var response = await _apiService.TokenGetAndRetryItemsAsync<FlexSessionPersonSignUpDate>(new($"/api/v2/flex/signups/{fmtDate}"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    var signUps = await Task.Run(() => _mapper.Map<IEnumerable<FlexSessionPersonSignUpDateView>>(response.Items)).ConfigureAwait(false);
                    return new RemoteDataResult<FlexSessionPersonSignUpDateView> { Response = RemoteDataResultTypes.Success, Items = signUps.ToList() };
                }
                else
                {
                    var result = new RemoteDataResult<FlexSessionPersonSignUpDateView> { Items = [] };
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;
                        case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                            result.Response = RemoteDataResultTypes.AppUpdateRequired;
                            break;
                        default:
                            result.Response = RemoteDataResultTypes.Error;
                            break;
                    }

                    return result;
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<FlexSessionPersonSignUpDateView> { Response = RemoteDataResultTypes.Error, Items = [] };
        }
    }

    /// <summary>
    /// Fetches one summary of upcoming flex sign-up dates. A failure returns an empty view with the
    /// mapped status.
    /// </summary>
    public async Task<RemoteDataResult<FlexSessionUpcomingSignUpDateView>> GetRemoteUpcomingFlexSessionSignUp()
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var response = await _apiService.TokenGetAndRetryItemAsync<FlexSessionUpcomingSignUpDate>(new("/api/v2/flex/signups/upcoming"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    var signUpDate = await Task.Run(() => _mapper.Map<FlexSessionUpcomingSignUpDateView>(response.Item)).ConfigureAwait(false);
                    return new RemoteDataResult<FlexSessionUpcomingSignUpDateView> { Response = RemoteDataResultTypes.Success, Item = signUpDate };
                }
                else
                {
                    var result = new RemoteDataResult<FlexSessionUpcomingSignUpDateView> { Item = new() };
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;
                        case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                            result.Response = RemoteDataResultTypes.AppUpdateRequired;
                            break;
                        default:
                            result.Response = RemoteDataResultTypes.Error;
                            break;
                    }

                    return result;
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<FlexSessionUpcomingSignUpDateView> { Response = RemoteDataResultTypes.Error, Item = new() };
        }
    }

    /// <summary>
    /// Asks the server whether the person may sign up for flex sessions now. The boolean comes back
    /// as Item on both success and failure.
    /// </summary>
    public async Task<RemoteDataResult<bool>> CanSignUp()
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var response = await _apiService.TokenGetAndRetryBooleanAsync(new("/api/v2/flex/signups/cansignup"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    return new RemoteDataResult<bool> { Response = RemoteDataResultTypes.Success, Item = response.Item };
                }
                else
                {
                    // On a failed status, Item is whatever boolean the response held, and no 401
                    // or 410 mapping is done. Callers should gate on Response, not Item alone.
                    return new RemoteDataResult<bool> { Response = RemoteDataResultTypes.Error, Item = response.Item };
                }
            }
        }
        catch (Exception ex)
        {
            // A thrown exception returns false explicitly, so the "can sign up" answer defaults to
            // no.
            return new RemoteDataResult<bool> { Response = RemoteDataResultTypes.Error, Item = false };
        }
    }

    /// <summary>
    /// Books a flex session for the date taken from the chosen view. The session is identified only
    /// by its code; the other session fields are left unset.
    /// </summary>
    public async Task<RemoteDataResult<string>> FlexSessionSignUp(FlexSessionPersonSignUpDateView signUp)
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                // The session code and date come from the chosen sign-up view, and the source id
                // from the current device, as in the other sign-up calls.
                var newSignUp = new FlexSessionSignUp(new FlexSession { Code = signUp.SessionCode }, DeviceHelpers.GetSourceId(DeviceInfo.Platform, DeviceInfo.Idiom), signUp.Date);

                var response = await _apiService.PostTokenStringAsync<FlexSessionSignUp>(new("/api/v2/flex/signups/add"), newSignUp).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    return new RemoteDataResult<string> { Response = RemoteDataResultTypes.Success, Item = response.Item };
                }
                else
                {
                    return new RemoteDataResult<string> { Response = RemoteDataResultTypes.Error, Item = response.Item };
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<string> { Response = RemoteDataResultTypes.Error, Item = "Sorry, there was an issue signing up. Please try again or contact your school for assistance" };
        }
    }

    /// <summary>
    /// Books a flex session in place of an existing sign-up. It posts to the same endpoint as
    /// FlexSessionSignUp; the only difference in the request is the ReplaceSignUpId set below.
    /// </summary>
    public async Task<RemoteDataResult<string>> FlexSessionReplaceSignUp(FlexSessionEditSignUpView signUp)
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var newSignUp = new FlexSessionSignUp(new FlexSession { Code = signUp.SessionCode }, DeviceHelpers.GetSourceId(DeviceInfo.Platform, DeviceInfo.Idiom), signUp.Date);
                // This id tells the server which existing sign-up the new one replaces. Without
                // it, the request would be an ordinary new sign-up.
                newSignUp.ReplaceSignUpId = signUp.ReplaceSignUpId;

                var response = await _apiService.PostTokenStringAsync<FlexSessionSignUp>(new("/api/v2/flex/signups/add"), newSignUp).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    return new RemoteDataResult<string> { Response = RemoteDataResultTypes.Success, Item = response.Item };
                }
                else
                {
                    return new RemoteDataResult<string> { Response = RemoteDataResultTypes.Error, Item = response.Item };
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<string> { Response = RemoteDataResultTypes.Error, Item = "Sorry, there was an issue signing up. Please try again or contact your school for assistance" };
        }
    }

    /// <summary>
    /// Cancels a flex sign-up by id and reports only Success or Error.
    /// </summary>
    public async Task<RemoteDataResultTypes> CancelFlexSessionSignUp(int id)
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var response = await _apiService.DeleteTokenAsync(new($"/api/v2/flex/signups/cancel/{id}")).ConfigureAwait(false);
                if (response.IsSuccessCode())
                    return RemoteDataResultTypes.Success;
                return RemoteDataResultTypes.Error;
            }
        }
        catch
        {
            return RemoteDataResultTypes.Error;
        }
    }

    #endregion

    #region Polls

    /// <summary>
    /// Lists the survey invitations addressed to the person, mapped from the API DTOs to views.
    /// </summary>
    public async Task<RemoteDataResult<SurveyInvitationView>> GetRemoteSurveyInvitations()
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var response = await _apiService.TokenGetAndRetryItemsAsync<SurveyInvitationDto>(new("/surveyinvitations"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    var invitations = await Task.Run(() => _mapper.Map<IEnumerable<SurveyInvitationView>>(response.Items)).ConfigureAwait(false);
                    return new RemoteDataResult<SurveyInvitationView> { Response = RemoteDataResultTypes.Success, Items = invitations.ToList() };
                }
                else
                {
                    var result = new RemoteDataResult<SurveyInvitationView> { Items = [] };
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;
                        case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                            result.Response = RemoteDataResultTypes.AppUpdateRequired;
                            break;
                        default:
                            result.Response = RemoteDataResultTypes.Error;
                            break;
                    }

                    return result;
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<SurveyInvitationView> { Response = RemoteDataResultTypes.Error, Items = [] };
        }
    }

    /// <summary>
    /// Lists poll invitations. The endpoint is named for voting, while the models are named Poll.
    /// </summary>
    public async Task<RemoteDataResult<PollInvitationView>> GetRemotePollInvitations()
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var response = await _apiService.TokenGetAndRetryItemsAsync<PollInvitationDto>(new("/votinginvitations"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    var invitations = await Task.Run(() => _mapper.Map<IEnumerable<PollInvitationView>>(response.Items)).ConfigureAwait(false);
                    return new RemoteDataResult<PollInvitationView> { Response = RemoteDataResultTypes.Success, Items = invitations.ToList() };
                }
                else
                {
                    var result = new RemoteDataResult<PollInvitationView> { Items = [] };
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;
                        case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                            result.Response = RemoteDataResultTypes.AppUpdateRequired;
                            break;
                        default:
                            result.Response = RemoteDataResultTypes.Error;
                            break;
                    }

                    return result;
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<PollInvitationView> { Response = RemoteDataResultTypes.Error, Items = [] };
        }
    }

    #endregion

    #region School Store

    /// <summary>
    /// Lists the school store's items for sale as views. Nothing is cached, so each visit to the
    /// store costs one request.
    /// </summary>
    public async Task<RemoteDataResult<SaleItemView>> GetRemoteSaleItems()
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var response = await _apiService.TokenGetAndRetryItemsAsync<SaleItem>(new("/itemsales"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    var items = await Task.Run(() => _mapper.Map<IEnumerable<SaleItemView>>(response.Items)).ConfigureAwait(false);
                    return new RemoteDataResult<SaleItemView> { Response = RemoteDataResultTypes.Success, Items = items.ToList() };
                }
                else
                {
                    var result = new RemoteDataResult<SaleItemView> { Items = [] };
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;
                        case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                            result.Response = RemoteDataResultTypes.AppUpdateRequired;
                            break;
                        default:
                            result.Response = RemoteDataResultTypes.Error;
                            break;
                    }

                    return result;
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<SaleItemView> { Response = RemoteDataResultTypes.Error, Items = [] };
        }
    }

    #endregion

    #region Hall Pass

    /// <summary>
    /// Fetches the person's current hall pass. If the server returns no pass, the mapping receives
    /// null and Item holds whatever AutoMapper returns for that.
    /// </summary>
    public async Task<RemoteDataResult<PersonHallPassView>> GetRemotePersonHallPass()
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var response = await _apiService.TokenGetAndRetryItemAsync<PersonHallPass>(new("/api/v2/hallpass"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    var hallPass = await Task.Run(() => _mapper.Map<PersonHallPassView>(response.Item)).ConfigureAwait(false);
                    return new RemoteDataResult<PersonHallPassView> { Response = RemoteDataResultTypes.Success, Item = hallPass };
                }
                else
                {
                    var result = new RemoteDataResult<PersonHallPassView> { Item = new() };
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;
                        case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                            result.Response = RemoteDataResultTypes.AppUpdateRequired;
                            break;
                        default:
                            result.Response = RemoteDataResultTypes.Error;
                            break;
                    }

                    return result;
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<PersonHallPassView> { Response = RemoteDataResultTypes.Error, Item = new() };
        }
    }

    /// <summary>
    /// Lists the hall passes the person can choose from. There is no loading dialog, so a picker
    /// can load this quietly.
    /// </summary>
    public async Task<RemoteDataResult<HallPassView>> GetRemoteHallPassesForSelection()
    {
        try
        {
            var response = await _apiService.TokenGetAndRetryItemsAsync<HallPass>(new("/api/v2/hallpass/selection"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

            if (response.StatusCode.IsSuccessCode())
            {
                var passes = await Task.Run(() => _mapper.Map<IEnumerable<HallPassView>>(response.Items)).ConfigureAwait(false);
                return new RemoteDataResult<HallPassView> { Response = RemoteDataResultTypes.Success, Items = passes.ToList() };
            }
            else
            {
                var result = new RemoteDataResult<HallPassView> { Items = [] };
                switch (response.StatusCode)
                {
                    case HttpStatusCode.Unauthorized:
                        result.Response = RemoteDataResultTypes.Unauthorized;
                        break;
                    case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                        result.Response = RemoteDataResultTypes.AppUpdateRequired;
                        break;
                    default:
                        result.Response = RemoteDataResultTypes.Error;
                        break;
                }

                return result;
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<HallPassView> { Response = RemoteDataResultTypes.Error, Items = [] };
        }
    }

    /// <summary>
    /// Lists the person's completed hall passes as views.
    /// </summary>
    public async Task<RemoteDataResult<PersonHallPassView>> GetRemoteCompletedPersonHallPasses()
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var response = await _apiService.TokenGetAndRetryItemsAsync<PersonHallPass>(new("/api/v2/hallpass/completed"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    var hallPasses = await Task.Run(() => _mapper.Map<IEnumerable<PersonHallPassView>>(response.Items)).ConfigureAwait(false);
                    return new RemoteDataResult<PersonHallPassView> { Response = RemoteDataResultTypes.Success, Items = hallPasses.ToList() };
                }
                else
                {
                    var result = new RemoteDataResult<PersonHallPassView> { Items = [] };
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;
                        case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                            result.Response = RemoteDataResultTypes.AppUpdateRequired;
                            break;
                        default:
                            result.Response = RemoteDataResultTypes.Error;
                            break;
                    }

                    return result;
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<PersonHallPassView> { Response = RemoteDataResultTypes.Error, Items = [] };
        }
    }

    /// <summary>
    /// Lists the person's upcoming hall passes as views, using the same view type as the current
    /// and completed passes.
    /// </summary>
    public async Task<RemoteDataResult<PersonHallPassView>> GetRemoteUpcomingPersonHallPasses()
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var response = await _apiService.TokenGetAndRetryItemsAsync<PersonHallPass>(new("/api/v2/hallpass/upcoming"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    var hallPasses = await Task.Run(() => _mapper.Map<IEnumerable<PersonHallPassView>>(response.Items)).ConfigureAwait(false);
                    return new RemoteDataResult<PersonHallPassView> { Response = RemoteDataResultTypes.Success, Items = hallPasses.ToList() };
                }
                else
                {
                    var result = new RemoteDataResult<PersonHallPassView> { Items = [] };
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;
                        case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                            result.Response = RemoteDataResultTypes.AppUpdateRequired;
                            break;
                        default:
                            result.Response = RemoteDataResultTypes.Error;
                            break;
                    }

                    return result;
                }
            }
        }
        catch (Exception ex)
        {
            return new RemoteDataResult<PersonHallPassView> { Response = RemoteDataResultTypes.Error, Items = [] };
        }
    }

    /// <summary>
    /// Requests a hall pass by its code and returns the server's verdict as an
    /// AddPersonHallPassResults value. Every local or transport failure collapses to Error.
    /// </summary>
    public async Task<AddPersonHallPassResults> AddPersonHallPass(string hallPassCode)
    {
        try
        {
            // An empty or null code is rejected before any request, so no server call is made.
            if (hallPassCode.IsNullOrEmpty())
            {
                return AddPersonHallPassResults.Error;
            }

            var dto = new PersonHallPass(hallPassCode);
            var response = await _apiService.PostTokenDataAsync<PersonHallPass>(new("/api/v2/hallpass/add"), dto).ConfigureAwait(false);
            if (!response.StatusCode.IsSuccessCode())
            {
                return AddPersonHallPassResults.Error;
            }
            // On success, the outcome is taken from the AddResult field of the returned pass. The
            // server can therefore report a refusal even with a success status.
            return response.Item.AddResult;
        }
        catch
        {
            return AddPersonHallPassResults.Error;
        }
    }


    /// <summary>
    /// Requests a hall pass from a scanned QR code, posting the raw code string as the body. Unlike
    /// the code-based overloads, it shows a loading dialog.
    /// </summary>
    public async Task<AddPersonHallPassResults> AddQrCodePersonHallPass(string qrCode)
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                // This check sits inside the using block, so even a rejected empty code briefly
                // shows and then dismisses the dialog.
                if (qrCode.IsNullOrEmpty())
                {
                    return AddPersonHallPassResults.Error;
                }

                // The body is the string itself, typed separately from the PersonHallPass result
                // that is read back.
                var response = await _apiService.PostTokenDataAsync<PersonHallPass, string>(new("/api/v2/hallpass/add/qrcode"), qrCode).ConfigureAwait(false);
                if (!response.StatusCode.IsSuccessCode())
                {
                    return AddPersonHallPassResults.Error;
                }
                return response.Item.AddResult;
            }
        }
        catch
        {
            return AddPersonHallPassResults.Error;
        }
    }

    /// <summary>
    /// Requests a hall pass by code while also attaching a QR code, posting to the same endpoint as
    /// the single-argument overload. Only the hall-pass code is checked for emptiness; the QR code
    /// is sent as it is.
    /// </summary>
    public async Task<AddPersonHallPassResults> AddPersonHallPass(string hallPassCode, string qrCode)
    {
        try
        {
            if (hallPassCode.IsNullOrEmpty())
            {
                return AddPersonHallPassResults.Error;
            }
            // The DTO carries both values, so the server receives the QR code alongside the pass
            // code in one request.
            var dto = new PersonHallPass(hallPassCode, qrCode);
            var response = await _apiService.PostTokenDataAsync<PersonHallPass>(new("/api/v2/hallpass/add"), dto).ConfigureAwait(false);
            if (!response.StatusCode.IsSuccessCode())
            {
                return AddPersonHallPassResults.Error;
            }
            return response.Item.AddResult;
        }
        catch
        {
            return AddPersonHallPassResults.Error;
        }
    }

    /// <summary>
    /// Closes the person's hall pass by id. Any non-success status is reported as NotFound rather
    /// than Error, and only a thrown exception yields Error.
    /// </summary>
    public async Task<RemoteDataResultTypes> ClosePersonHallPass(int id)
    {
        try
        {
            var response = await _apiService.DeleteTokenAsync(new($"/api/v2/hallpass/close/{id}")).ConfigureAwait(false);
            if (response.IsSuccessCode())
            {
                return RemoteDataResultTypes.Success;
            }
            // Every failing status, including 401, lands here. Callers that treat NotFound as
            // "already closed" will treat authorization failures the same way.
            return RemoteDataResultTypes.NotFound;
        }
        catch
        {
            return RemoteDataResultTypes.Error;
        }
    }

    #endregion

    #region Health Check

    /// <summary>
    /// Fetches the person's health-check completion status and maps it to a model for display.
    /// </summary>
    public async Task<RemoteDataResult<HealthCheckCompletion>> GetRemoteHealthCheck()
    {
        try
        {
            using (UserDialogs.Instance.Loading(string.Empty))
            {
                var response = await _apiService.TokenGetAndRetryItemAsync<HealthCheckCompletionDto>(new("/healthcheck/status"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

                if (response.StatusCode.IsSuccessCode())
                {
                    // The DTO becomes a HealthCheckCompletion model rather than a view type, so
                    // callers work with that model directly.
                    var completion = await Task.Run(() => _mapper.Map<HealthCheckCompletion>(response.Item)).ConfigureAwait(false);
                    return new RemoteDataResult<HealthCheckCompletion> { Response = RemoteDataResultTypes.Success, Item = completion };
                }
                else
                {
                    var result = new RemoteDataResult<HealthCheckCompletion> { Item = new() };
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;
                        case HttpStatusCode.Gone: // APP UPDATE REQUIRED
                            result.Response = RemoteDataResultTypes.AppUpdateRequired;
                            break;
                        default:
                            result.Response = RemoteDataResultTypes.Error;
                            break;
                    }

                    return result;
                }
            }
        }
        catch
        {
            return new RemoteDataResult<HealthCheckCompletion> { Response = RemoteDataResultTypes.Error, Item = new() };
        }
    }

    #endregion

    /// <summary>
    /// Shared wait callback handed to every retrying get in this class. It ignores the exception
    /// and the wait time it receives.
    /// </summary>
    private Task OnWaitAndRetry(Exception e, TimeSpan timeSpan)
    {
        // Schedules an empty action on TaskScheduler.Current and returns that task. It finishes as
        // soon as the action runs and does no other work.
        return Task.Factory.StartNew(() => { });
    }

    #endregion     
}
