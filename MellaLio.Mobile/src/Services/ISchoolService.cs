/*
 * Declares school data access: a remote school data refresh keyed by school code and app version,
 * and local reads of the school, configuration, menu, news and emergency. It also declares remote
 * lists of activities, events, interventions and flex sessions, split into today and upcoming.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile.Services;

public interface ISchoolService
{
    Task<DateTime> GetConfigurationChangeDate();

    /// <summary>
    /// Returns only an outcome type, so any fetched data reaches callers through other methods, not
    /// this return value.
    /// </summary>
    Task<RemoteDataResultTypes> GetRemoteSchoolData(string schoolCode, string appVersion, bool showLoading = false);

    Task<School> GetSchool(string code);

    Task<AppConfiguration> GetAppConfiguration(string schoolCode);

    Task<AppConfigurationView> GetAppConfigurationView(string schoolCode);

    Task<IList<AppMenuItemView>> GetAppMenuItemsView();

    Task<IList<SchoolNewsView>> GetSchoolNewsView();

    /// <summary>
    /// Overloads the list version; this one returns a single item by its int id.
    /// </summary>
    Task<SchoolNewsView> GetSchoolNewsView(int itemId);

    /// <summary>
    /// A plain bool check; GetEmergencyView returns the details.
    /// </summary>
    Task<bool> HasEmergency();

    Task<EmergencyView> GetEmergencyView();

    Task<RemoteDataResult<ActivityView>> GetSchoolActivities();

    Task<RemoteDataResult<EventView>> GetSchoolEventsToday();

    Task<RemoteDataResult<EventView>> GetSchoolUpcomingEvents();

    Task<RemoteDataResult<InterventionView>> GetSchoolInterventionsToday();

    Task<RemoteDataResult<InterventionView>> GetSchoolUpcomingInterventions();

    Task<RemoteDataResult<FlexTrackSessionDateView>> GetSchoolFlexSessionsToday();

    Task<RemoteDataResult<FlexTrackSessionDateView>> GetSchoolFlexSessionsUpcoming();

    Task<RemoteDataResult<SchoolBeaconView>> GetRemoteBeacon(int number);
}
