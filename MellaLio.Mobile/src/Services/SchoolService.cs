/*
 * Downloads a school's configuration from a remote API and stores it locally, serves the stored
 * data back as view models, and fetches several lists (activities, events, interventions, flex
 * sessions, beacons) on demand without storing them. GetRemoteSchoolData goes through
 * SaveRemoteSchoolData, which writes the school, its app configuration, menu items, emergency and
 * news into the data store and then applies the theme color. The local read methods return those
 * stored rows, mapped by AutoMapper. Every remote method except GetConfigurationChangeDate maps
 * HTTP status the same way: success gives Success, 401 gives Unauthorized, 410 gives
 * AppUpdateRequired, and any other status or any exception gives Error.
 */
using AutoMapper;

using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Models.Mappings;

using System.Net.Http.Json;

using Controls.UserDialogs.Maui;

using Polly;

using Shiny;

namespace MellaLio.Mobile.Services;
/// <summary>
/// Holds no data of its own, only the three injected collaborators, so every read goes either to
/// the data store or to the API.
/// </summary>
public class SchoolService : ISchoolService
{
    /// <summary>
    /// AutoMapper instance that converts API models and stored entities into the view types
    /// returned to callers.
    /// </summary>
    readonly IMapper _mapper;
    /// <summary>
    /// Local persistence that receives the synced school data and answers the local read methods.
    /// </summary>
    readonly IDataStore _dataStore;
    /// <summary>
    /// Issues the token-authenticated GET calls; each call here passes a fixed 2-second delay, a
    /// count of 2 and OnWaitAndRetry.
    /// </summary>
    readonly IApiService _apiService;
    /// <summary>
    /// Private worker behind GetRemoteSchoolData that performs the full sync; the caller decides
    /// whether a loading dialog wraps it.
    /// </summary>
    async Task<RemoteDataResultTypes> SaveRemoteSchoolData(string code, string appVersion)
    {
        try
        {
            // The school code and app version are placed in the request path, so the server can
            // answer 410 Gone for a version it no longer accepts, which becomes AppUpdateRequired
            // below.
            RemoteResponse<Models.Api.School> response = await _apiService.TokenGetAndRetryItemAsync<Models.Api.School>(new Uri($"/api/v2/configuration/{code}/{appVersion}"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);

            // Every write below happens only on a success status; on any other status the stored
            // data and the settings are left as they were.
            if (response.StatusCode.IsSuccessCode())
            {
                // The school row is saved first, because its Code is needed to link the
                // configuration entity built next.
                School school = EntityMappings.ToEntity(response.Item);
                await _dataStore.SaveSchool(school).ConfigureAwait(false);

                // The configuration is mapped with school.Code so the stored configuration can
                // later be found by GetAppConfiguration(schoolCode).
                AppConfiguration configuration = EntityMappings.ToEntity(response.Item.Configuration, school.Code);
                await _dataStore.SaveAppConfiguration(configuration).ConfigureAwait(false);

                // The menu table is cleared before the new items are added, and this runs on every
                // successful sync, including one whose response has no items.
                await _dataStore.ClearTable<AppMenuItem>().ConfigureAwait(false);
                var appMenuItems = EntityMappings.ToEntities(response.Item.Configuration.AppMenuItems);
                await _dataStore.AddAppMenuItems(appMenuItems).ConfigureAwait(false);

                // Emergency is cleared before the HasEmergency check, so the clear runs on every
                // successful sync even when no new emergency is added; HasEmergency later reads
                // this table.
                await _dataStore.ClearTable<Emergency>().ConfigureAwait(false);
                if (response.Item.HasEmergency)
                {
                    Emergency emergency = EntityMappings.ToEntity(response.Item.Emergency);
                    await _dataStore.AddEmergency(emergency).ConfigureAwait(false);
                }

                // News follows the same order as emergency: it is cleared always and refilled only
                // when the response reports news.
                await _dataStore.ClearTable<SchoolNews>().ConfigureAwait(false);
                if (response.Item.HasNews)
                {
                    var schoolnews = EntityMappings.ToEntities(response.Item.News);
                    await _dataStore.AddSchoolNews(schoolnews).ConfigureAwait(false);
                }
                // The color is saved to Settings before the resource update, because the next line
                // reads it back from Settings.ThemeColor.
                Settings.ThemeColor = configuration.ThemeColorCode;
                // ConfigureAwait(false) means this code may be running off the UI thread, so the
                // application resource is changed through MainThread; Color.FromArgb parses the
                // stored color string.
                await MainThread.InvokeOnMainThreadAsync(() => Application.Current.Resources["ThemeColor"] = Color.FromArgb(Helpers.Settings.ThemeColor)).ConfigureAwait(false);
                // Records in UTC when the local copy was last refreshed; only this success path
                // sets it.
                Settings.ConfigurationChangeDate = DateTime.UtcNow; 
                return RemoteDataResultTypes.Success;
            }

            // Non-success statuses: 401 and 410 get their own results and every other status is
            // reported as Error.
            switch (response.StatusCode)
            {
                case System.Net.HttpStatusCode.Unauthorized:
                    return RemoteDataResultTypes.Unauthorized;

                case System.Net.HttpStatusCode.Gone:
                    return RemoteDataResultTypes.AppUpdateRequired;

                default:
                    return RemoteDataResultTypes.Error;
            }
        }
        catch (Exception ex)
        {
            // Any exception, including one thrown after some of the saves above have completed,
            // returns Error; saves that already ran are not undone here.
            return RemoteDataResultTypes.Error;
        }
    }

    /// <summary>
    /// Receives the mapper, store and API service by injection and keeps them for the object's
    /// lifetime.
    /// </summary>
    public SchoolService(IMapper mapper, IDataStore dataStore, IApiService apiService)
    {
        _mapper = mapper;
        _dataStore = dataStore;
        _apiService = apiService;
    }

    /// <summary>
    /// Asks the server when the configuration last changed, so a caller can compare it with
    /// Settings.ConfigurationChangeDate.
    /// </summary>
    public async Task<DateTime> GetConfigurationChangeDate()
    {
        try
        {
            // Uses the same retry arguments as the other calls, but reads a DateTime instead of an
            // item.
            var response = await _apiService.TokenGetAndRetryDateTimeAsync(new Uri("/api/v2/configuration/changedate"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);
            if (response.StatusCode.IsSuccessCode())
            {
                return response.Item;
            }
            // A non-success status and an exception both give AppConstants.DefaultDate, so a
            // caller cannot tell the two apart from the return value.
            return AppConstants.DefaultDate;
        }
        catch
        {
            return AppConstants.DefaultDate;
        }
    }

    /// <summary>
    /// Public entry point for the sync; showLoading only controls whether a loading dialog is
    /// shown, and the result is the RemoteDataResultTypes from SaveRemoteSchoolData.
    /// </summary>
    public async Task<RemoteDataResultTypes> GetRemoteSchoolData(string schoolCode, string appVersion, bool showLoading = false)
    {
        if (showLoading)
        {
            // The loading handle is disposed only after the awaited sync finishes, so the dialog
            // stays up for both the download and all the store writes.
            using (UserDialogs.Instance.Loading())
            {
                return await SaveRemoteSchoolData(schoolCode, appVersion).ConfigureAwait(false);
            }
        }

        // Without showLoading, the same sync runs with no dialog, for example as a background
        // refresh.
        return await SaveRemoteSchoolData(schoolCode, appVersion).ConfigureAwait(false);
    }

    /// <summary>
    /// Reads the stored school by code; what a missing code returns is up to the data store.
    /// </summary>
    public async Task<School> GetSchool(string code) => await _dataStore.GetSchool(code).ConfigureAwait(false);

    /// <summary>
    /// Reads the stored configuration that SaveRemoteSchoolData linked to the school code.
    /// </summary>
    public async Task<AppConfiguration> GetAppConfiguration(string schoolCode) => await _dataStore.GetAppConfiguration(schoolCode).ConfigureAwait(false);

    /// <summary>
    /// Loads the stored configuration and maps it to AppConfigurationView.
    /// </summary>
    public async Task<AppConfigurationView> GetAppConfigurationView(string schoolCode)
    {
        var appConfiguration = await GetAppConfiguration(schoolCode).ConfigureAwait(false);
        return _mapper.Map<AppConfigurationView>(appConfiguration);
    }

    /// <summary>
    /// Returns the menu items stored by the last successful sync, in display order.
    /// </summary>
    public async Task<IList<AppMenuItemView>> GetAppMenuItemsView()
    {
        var appMenuItems = await _dataStore.GetAppMenuItems().ConfigureAwait(false);
        // The items are sorted ascending by SortOrderNumber before mapping; OrderBy is stable, so
        // items with equal numbers keep the order the store returned.
        return _mapper.Map<IList<AppMenuItemView>>(appMenuItems.OrderBy(x => x.SortOrderNumber));
    }

    /// <summary>
    /// Returns all stored news mapped to views; after a sync whose response had no news, the table
    /// was just cleared.
    /// </summary>
    public async Task<IList<SchoolNewsView>> GetSchoolNewsView()
    {
        var schoolNews =  await _dataStore.GetSchoolNews().ConfigureAwait(false);
        // Maps to a concrete List, which is returned as IList.
        return _mapper.Map<List<SchoolNewsView>>(schoolNews);
    }

    /// <summary>
    /// Overload that returns one stored news item by id, mapped to a view.
    /// </summary>
    public async Task<SchoolNewsView> GetSchoolNewsView(int itemId)
    {
        var schoolNews = await _dataStore.GetSchoolNewsItem(itemId).ConfigureAwait(false);
        return _mapper.Map<SchoolNewsView>(schoolNews);
    }

    /// <summary>
    /// Reports whether the store holds an emergency, which after a successful sync is the case only
    /// if the response's HasEmergency was true.
    /// </summary>
    public async Task<bool> HasEmergency()
    {
        var emergency = await _dataStore.GetEmergency().ConfigureAwait(false);
        // IsNotNull turns the fetched row into the boolean answer.
        return emergency.IsNotNull();
    }

    /// <summary>
    /// Returns the stored emergency mapped to EmergencyView; whether a missing row maps to null
    /// depends on the mapper setup.
    /// </summary>
    public async Task<EmergencyView> GetEmergencyView()
    {
        Emergency emergency = await _dataStore.GetEmergency().ConfigureAwait(false);
        return _mapper.Map<EmergencyView>(emergency);
    }

    /// <summary>
    /// Fetches the school's activities and returns them mapped to views, without storing them.
    /// </summary>
    public async Task<RemoteDataResult<ActivityView>> GetSchoolActivities()
    {
        try
        {
            // Unlike GetRemoteSchoolData, this method always shows a loading dialog, and it stays
            // up through the request and the mapping.
            using (UserDialogs.Instance.Loading())
            {
                // Uses the list form of the API call, so the results come back in response.Items.
                var response = await _apiService.TokenGetAndRetryItemsAsync<Models.Api.Activity>(new Uri($"/activities/school"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);
                if (response.StatusCode.IsSuccessCode())
                {
                    // Mapping runs on a thread-pool task, and ToList below materializes the result
                    // before the dialog closes.
                    var activities = await Task.Run(() => _mapper.Map<IEnumerable<ActivityView>>(response.Items)).ConfigureAwait(false);
                    return new RemoteDataResult<ActivityView>()
                    {
                        Response = RemoteDataResultTypes.Success,
                        Items = activities.ToList()
                    };
                }
                else
                {
                    // On failure Items is an empty list rather than null, so callers can enumerate
                    // the result without checking the status first.
                    RemoteDataResult<ActivityView> result = new RemoteDataResult<ActivityView>
                    {
                        Items = new List<ActivityView>()
                    };
                    // Same status mapping as the sync; only Response changes between the cases.
                    switch (response.StatusCode)
                    {
                        case System.Net.HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;

                        case System.Net.HttpStatusCode.Gone:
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
            // An exception also returns an empty list with Error, matching the non-success shape.
            return new RemoteDataResult<ActivityView>
            {
                Response = RemoteDataResultTypes.Error,
                Items = new List<ActivityView>()
            };
        }
    }

    /// <summary>
    /// Fetches today's events and maps all of them with no date filter; the failure handling
    /// matches GetSchoolActivities.
    /// </summary>
    public async Task<RemoteDataResult<EventView>> GetSchoolEventsToday()
    {
        try
        {
            using (UserDialogs.Instance.Loading())
            {
                // Today's and upcoming events use the same Event API model and differ only in the
                // path and in the filter applied after the response.
                var response = await _apiService.TokenGetAndRetryItemsAsync<Models.Api.Event>(new Uri($"/events/today"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);
                if (response.StatusCode.IsSuccessCode())
                {
                    var events = await Task.Run(() => _mapper.Map<IEnumerable<EventView>>(response.Items)).ConfigureAwait(false);
                    return new RemoteDataResult<EventView>()
                    {
                        Response = RemoteDataResultTypes.Success,
                        Items = events.ToList()
                    };
                }
                else
                {
                    RemoteDataResult<EventView> result = new RemoteDataResult<EventView>
                    {
                        Items = new List<EventView>()
                    };
                    switch (response.StatusCode)
                    {
                        case System.Net.HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;

                        case System.Net.HttpStatusCode.Gone:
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
            return new RemoteDataResult<EventView>
            {
                Response = RemoteDataResultTypes.Error,
                Items = new List<EventView>()
            };
        }
    }

    /// <summary>
    /// Fetches upcoming events and keeps only those after the start of today on the device clock.
    /// </summary>
    public async Task<RemoteDataResult<EventView>> GetSchoolUpcomingEvents()
    {
        try
        {
            using (UserDialogs.Instance.Loading())
            {
                var response = await _apiService.TokenGetAndRetryItemsAsync<Models.Api.Event>(new Uri($"/events/upcoming"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);
                if (response.StatusCode.IsSuccessCode())
                {
                    // The filter compares against local midnight today, so an event dated today at
                    // 00:00 is dropped while one today at 09:00 is later than 00:00 and is kept.
                    var events = await Task.Run(() => _mapper.Map<IEnumerable<EventView>>(response.Items.Where(x => x.Date > DateTime.Now.Date))).ConfigureAwait(false);
                    return new RemoteDataResult<EventView>()
                    {
                        Response = RemoteDataResultTypes.Success,
                        Items = events.ToList()
                    };
                }
                else
                {
                    RemoteDataResult<EventView> result = new RemoteDataResult<EventView>
                    {
                        Items = new List<EventView>()
                    };
                    switch (response.StatusCode)
                    {
                        case System.Net.HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;

                        case System.Net.HttpStatusCode.Gone:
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
            return new RemoteDataResult<EventView>
            {
                Response = RemoteDataResultTypes.Error,
                Items = new List<EventView>()
            };
        }
    }

    /// <summary>
    /// Fetches today's interventions; same pattern as today's events, with no filter.
    /// </summary>
    public async Task<RemoteDataResult<InterventionView>> GetSchoolInterventionsToday()
    {
        try
        {
            using (UserDialogs.Instance.Loading())
            {
                var response = await _apiService.TokenGetAndRetryItemsAsync<Models.Api.Intervention>(new Uri($"/intervention/today"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);
                if (response.StatusCode.IsSuccessCode())
                {
                    var interventions = await Task.Run(() => _mapper.Map<IEnumerable<InterventionView>>(response.Items)).ConfigureAwait(false);
                    return new RemoteDataResult<InterventionView>()
                    {
                        Response = RemoteDataResultTypes.Success,
                        Items = interventions.ToList()
                    };
                }
                else
                {
                    RemoteDataResult<InterventionView> result = new RemoteDataResult<InterventionView>
                    {
                        Items = new List<InterventionView>()
                    };
                    switch (response.StatusCode)
                    {
                        case System.Net.HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;

                        case System.Net.HttpStatusCode.Gone:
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
            return new RemoteDataResult<InterventionView>
            {
                Response = RemoteDataResultTypes.Error,
                Items = new List<InterventionView>()
            };
        }
    }

    /// <summary>
    /// Fetches upcoming interventions and filters them on StartDate against the start of today.
    /// </summary>
    public async Task<RemoteDataResult<InterventionView>> GetSchoolUpcomingInterventions()
    {
        try
        {
            using (UserDialogs.Instance.Loading())
            {
                var response = await _apiService.TokenGetAndRetryItemsAsync<Models.Api.Intervention>(new Uri($"/intervention/upcoming"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);
                if (response.StatusCode.IsSuccessCode())
                {
                    // Uses a strict comparison against DateTime.Now.Date: a StartDate exactly at
                    // local midnight today is dropped, and a later time today is kept.
                    var interventions = await Task.Run(() => _mapper.Map<IEnumerable<InterventionView>>(response.Items.Where(x => x.StartDate > DateTime.Now.Date))).ConfigureAwait(false);
                    return new RemoteDataResult<InterventionView>()
                    {
                        Response = RemoteDataResultTypes.Success,
                        Items = interventions.ToList()
                    };
                }
                else
                {
                    RemoteDataResult<InterventionView> result = new RemoteDataResult<InterventionView>
                    {
                        Items = new List<InterventionView>()
                    };
                    switch (response.StatusCode)
                    {
                        case System.Net.HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;

                        case System.Net.HttpStatusCode.Gone:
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
            return new RemoteDataResult<InterventionView>
            {
                Response = RemoteDataResultTypes.Error,
                Items = new List<InterventionView>()
            };
        }
    }

    /// <summary>
    /// Fetches today's flex sessions from the v2 path and maps them with no filter.
    /// </summary>
    public async Task<RemoteDataResult<FlexTrackSessionDateView>> GetSchoolFlexSessionsToday()
    {
        try
        {
            using (UserDialogs.Instance.Loading())
            {
                var response = await _apiService.TokenGetAndRetryItemsAsync<Models.Api.FlexTrackSessionDate>(new Uri($"/api/v2/flex/today"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);
                if (response.StatusCode.IsSuccessCode())
                {
                    var flexTrackSessionDates = await Task.Run(() => _mapper.Map<IEnumerable<FlexTrackSessionDateView>>(response.Items)).ConfigureAwait(false);
                    return new RemoteDataResult<FlexTrackSessionDateView>()
                    {
                        Response = RemoteDataResultTypes.Success,
                        Items = flexTrackSessionDates.ToList()
                    };
                }
                else
                {
                    RemoteDataResult<FlexTrackSessionDateView> result = new RemoteDataResult<FlexTrackSessionDateView>
                    {
                        Items = new List<FlexTrackSessionDateView>()
                    };
                    switch (response.StatusCode)
                    {
                        case System.Net.HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;

                        case System.Net.HttpStatusCode.Gone:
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
            return new RemoteDataResult<FlexTrackSessionDateView>
            {
                Response = RemoteDataResultTypes.Error,
                Items = new List<FlexTrackSessionDateView>()
            };
        }
    }

    /// <summary>
    /// Fetches upcoming flex sessions; unlike upcoming events and interventions, no date filter is
    /// applied after the response.
    /// </summary>
    public async Task<RemoteDataResult<FlexTrackSessionDateView>> GetSchoolFlexSessionsUpcoming()
    {
        try
        {
            using (UserDialogs.Instance.Loading())
            {
                var response = await _apiService.TokenGetAndRetryItemsAsync<Models.Api.FlexTrackSessionDate>(new Uri($"/api/v2/flex/upcoming"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);
                if (response.StatusCode.IsSuccessCode())
                {
                    // Every item the server returns is mapped and returned as is.
                    var flexTrackSessionDates = await Task.Run(() => _mapper.Map<IEnumerable<FlexTrackSessionDateView>>(response.Items)).ConfigureAwait(false);
                    return new RemoteDataResult<FlexTrackSessionDateView>()
                    {
                        Response = RemoteDataResultTypes.Success,
                        Items = flexTrackSessionDates.ToList()
                    };
                }
                else
                {
                    RemoteDataResult<FlexTrackSessionDateView> result = new RemoteDataResult<FlexTrackSessionDateView>
                    {
                        Items = new List<FlexTrackSessionDateView>()
                    };
                    switch (response.StatusCode)
                    {
                        case System.Net.HttpStatusCode.Unauthorized:
                            result.Response = RemoteDataResultTypes.Unauthorized;
                            break;

                        case System.Net.HttpStatusCode.Gone:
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
            return new RemoteDataResult<FlexTrackSessionDateView>
            {
                Response = RemoteDataResultTypes.Error,
                Items = new List<FlexTrackSessionDateView>()
            };
        }
    }

    /// <summary>
    /// Fetches one beacon by number with no loading dialog, and returns it in Item rather than
    /// Items.
    /// </summary>
    public async Task<RemoteDataResult<SchoolBeaconView>> GetRemoteBeacon(int number)
    {
        try
        {
            // The number is placed in the request path, and the single-item API call is used.
            RemoteResponse<Models.Api.SchoolBeacon>  response = await _apiService.TokenGetAndRetryItemAsync<Models.Api.SchoolBeacon>(new Uri($"/beacon/{number}"), attempt => TimeSpan.FromSeconds(2), 2, OnWaitAndRetry).ConfigureAwait(false);
            if (response.StatusCode.IsSuccessCode())
            {
                var value = await Task.Run(() => _mapper.Map<SchoolBeaconView>(response.Item)).ConfigureAwait(false);
                return new RemoteDataResult<SchoolBeaconView>()
                {
                    Response = RemoteDataResultTypes.Success,
                    Item = value
                };
            }
            else
            {
                // On failure Item is a new, empty SchoolBeaconView rather than null, so callers
                // should check Response before using its values.
                RemoteDataResult<SchoolBeaconView> result = new RemoteDataResult<SchoolBeaconView>
                {                    
                    Item = new SchoolBeaconView()
                };
                switch (response.StatusCode)
                {
                    case System.Net.HttpStatusCode.Unauthorized:
                        result.Response = RemoteDataResultTypes.Unauthorized;
                        break;

                    case System.Net.HttpStatusCode.Gone:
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
            // An exception returns the same empty-view shape with Error.
            return new RemoteDataResult<SchoolBeaconView>
            {
                Response = RemoteDataResultTypes.Error,
                Item = new SchoolBeaconView()
            };
        }
    }

    /// <summary>
    /// Retry callback passed to every API call; it ignores both the exception and the delay and
    /// returns a task that runs an empty action, so a retry has no side effects from this class.
    /// </summary>
    private Task OnWaitAndRetry(Exception e, TimeSpan timeSpan) => Task.Factory.StartNew(() => { });
}
