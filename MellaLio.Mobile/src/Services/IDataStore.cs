/*
 * Declares the local data store: typed get, add, update, save and remove operations for
 * registrations, available events, check-ins, schools, the emergency, news, app configuration,
 * menu items, persons, badges and notifications, plus a generic table clear. Several entities are
 * looked up by school code or another string code as well as by integer id.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile.Services;

public interface IDataStore
{
    Task<int> WeakAuthenticationRegistrationCount(string schoolCode, DateTime date);

    Task AddRegistration(Registration item);

    Task RemoveRegistrations(DateTime date);

    Task<List<AvailableEvent>> GetAvailableEvents(string code);

    Task<List<AvailableEvent>> GetCheckInCodeAvailableEvents(string checkInCode);

    Task<List<AvailableEvent>> GetOpenAvailableEvents();

    Task<List<AvailableEvent>> GetOpenAvailableEvents(string code);

    Task<List<AvailableEvent>> GetCheckInCodeOpenAvailableEvents(string checkInCode);

    /// <summary>
    /// Overloaded on int id and string code, so the argument type alone picks which lookup runs.
    /// </summary>
    Task<AvailableEvent> GetAvailableEvent(int id);

    Task<AvailableEvent> GetAvailableEvent(string code);

    Task<int> AddAvailableEvent(AvailableEvent item);

    Task UpdateAvailableEvent(AvailableEvent item);

    Task SaveAvailableEvent(AvailableEvent item);

    Task CloseAvailableEvent(int id);

    Task OpenAvailableEvent(int id);

    Task<List<CheckIn>> GetCheckIns(string schoolCode);

    Task<CheckIn> GetEventCheckIn(int attendeeId);

    Task<CheckIn> GetInterventionCheckIn(int attendeeId);

    Task<CheckIn> GetFlexSessionCheckIn(int attendeeId);

    Task<int> AddCheckIn(CheckIn item);

    Task UpdateCheckIn(CheckIn item);

    Task RemoveCheckIns(string schoolCode);

    Task<List<School>> GetSchools();

    Task<School> GetSchool(string code);

    Task SaveSchool(School school);

    Task<Emergency> GetEmergency();

    Task AddEmergency(Emergency emergency);

    Task<List<SchoolNews>> GetSchoolNews();

    Task<SchoolNews> GetSchoolNewsItem(int id);

    Task AddSchoolNews(List<SchoolNews> newsItems);

    Task<AppConfiguration> GetAppConfiguration(string code);

    Task SaveAppConfiguration(AppConfiguration configuration);

    Task<List<AppMenuItem>> GetAppMenuItems();

    Task AddAppMenuItems(List<AppMenuItem> menuItems);

    Task<List<Person>> GetPersons();

    Task<Person> GetPerson(string schoolCode);

    Task SavePerson(Person person);

    Task RemovePerson(string schoolCode);

    Task<List<PersonBadge>> GetPersonBadges();

    Task AddPersonBadges(List<PersonBadge> badges);

    Task<List<PersonNotification>> GetPersonNotifications();

    Task<List<PersonNotification>> GetRecentPersonNotifications();

    /// <summary>
    /// The return is nullable, so callers must handle null before using it as a date.
    /// </summary>
    Task<DateTime?> GetLastPersonNotificationDate();

    Task AddPersonNotifications(List<PersonNotification> notifications);

    /// <summary>
    /// Generic over any reference type; the type argument alone chooses what is cleared, with no
    /// filter parameter.
    /// </summary>
    Task ClearTable<T>()
        where T : class;
}
