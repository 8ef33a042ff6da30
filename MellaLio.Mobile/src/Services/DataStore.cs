/*
 * Keeps the app's local data in one SQLite database through sqlite-net's async connection, with
 * one table per model type. The constructor drops any BeaconPing table and creates the other
 * tables, blocking until each step ends, so later methods can rely on the tables existing. The
 * remaining methods are small queries and writes. AvailableEvent list queries only return rows
 * updated in the last 12 hours, Save methods insert or update based on an id or code, and batch
 * Add methods insert a whole list at once.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using SQLite;

namespace MellaLio.Mobile.Services
{
    public class DataStore : IDataStore
    {
        /// <summary>
        /// Opened in the constructor and shared by every method; all reads and writes go through
        /// it.
        /// </summary>
        private readonly SQLiteAsyncConnection _connection;

        public DataStore(string dbPath)
        {
            if(_connection != null)
            {
                return;
            }

            // ReadWrite with Create opens the file at dbPath and creates it when absent;
            // SharedCache lets connections in the process share one SQLite cache.
            _connection = new SQLiteAsyncConnection(dbPath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.SharedCache);

            // GetTableInfoAsync lists the columns of the named table, and an empty list means the
            // table does not exist, so the drop below only runs when BeaconPing is present.
            var result = _connection?.GetTableInfoAsync("BeaconPing")?.Result;
            if(result != null && result.Count > 0)
            {
                _connection.DropTableAsync<BeaconPing>().Wait();
            }

            // A constructor cannot await, so each creation is waited on in turn; sqlite-net
            // creates a table only when it is missing and otherwise keeps its existing rows.
            _connection.CreateTableAsync<Registration>().Wait();
            _connection.CreateTableAsync<School>().Wait();
            _connection.CreateTableAsync<AppConfiguration>().Wait();

            // New Experience Tables
            _connection.CreateTableAsync<AppMenuItem>().Wait();
            _connection.CreateTableAsync<Emergency>().Wait();
            _connection.CreateTableAsync<SchoolNews>().Wait();
            _connection.CreateTableAsync<Person>().Wait();
            _connection.CreateTableAsync<PersonBadge>().Wait();
            _connection.CreateTableAsync<PersonNotification>().Wait();
            _connection.CreateTableAsync<AvailableEvent>().Wait();
            _connection.CreateTableAsync<CheckIn>().Wait();
        }

        /// <summary>
        /// Counts rows for the school whose RegistrationDate equals date exactly, time of day
        /// included, and whose method is anything other than email authentication; the same day
        /// with a different time matches nothing.
        /// </summary>
        public async Task<int> WeakAuthenticationRegistrationCount(string schoolCode, DateTime date)
        {
            return await _connection.Table<Registration>()
                .Where(x => x.SchoolCode == schoolCode && x.RegistrationDate == date && x.AuthenticationMethod != AuthenticationMethods.EmailAuthentication)
                .CountAsync().ConfigureAwait(false);
        }

        public async Task AddRegistration(Registration item)
        {
            await _connection.InsertAsync(item).ConfigureAwait(false);
        }

        /// <summary>
        /// Matches RegistrationDate exactly, then deletes the loaded rows one call at a time; an
        /// empty match deletes nothing.
        /// </summary>
        public async Task RemoveRegistrations(DateTime date)
        {
            var registrations = await _connection.Table<Registration>().Where(v => v.RegistrationDate == date).ToListAsync().ConfigureAwait(false);
            foreach (var registration in registrations)
            {
                await _connection.DeleteAsync(registration).ConfigureAwait(false);
            }
        }

        public async Task<List<AvailableEvent>> GetAvailableEvents(string code)
        {
            // Rows whose UpdatedDate is more than 12 hours before the local clock are left out: at
            // 20:00 the cutoff is 08:00 that day, so an event last updated at 07:59 is excluded.
            // The list queries below use the same window.
            var expiredDate = DateTime.Now.AddHours(-12);
            return await _connection.Table<AvailableEvent>().Where(v => v.Code == code && v.UpdatedDate >= expiredDate).ToListAsync().ConfigureAwait(false);
        }

        public async Task<List<AvailableEvent>> GetCheckInCodeAvailableEvents(string checkInCode)
        {
            var expiredDate = DateTime.Now.AddHours(-12);
            return await _connection.Table<AvailableEvent>().Where(v => v.CheckInCode == checkInCode && v.UpdatedDate >= expiredDate).ToListAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Returns every open event inside the window, whatever its code.
        /// </summary>
        public async Task<List<AvailableEvent>> GetOpenAvailableEvents()
        {
            var expiredDate = DateTime.Now.AddHours(-12);
            return await _connection.Table<AvailableEvent>().Where(x => !x.IsClosed && x.UpdatedDate >= expiredDate).ToListAsync().ConfigureAwait(false);
        }

        public async Task<List<AvailableEvent>> GetOpenAvailableEvents(string code)
        {
            var expiredDate = DateTime.Now.AddHours(-12);
            return await _connection.Table<AvailableEvent>().Where(v => v.Code == code && !v.IsClosed && v.UpdatedDate >= expiredDate).ToListAsync().ConfigureAwait(false);
        }

        public async Task<List<AvailableEvent>> GetCheckInCodeOpenAvailableEvents(string checkInCode)
        {
            var expiredDate = DateTime.Now.AddHours(-12);
            return await _connection.Table<AvailableEvent>().Where(v => v.CheckInCode == checkInCode && !v.IsClosed && v.UpdatedDate >= expiredDate).ToListAsync().ConfigureAwait(false);
        }

        public async Task<AvailableEvent> GetAvailableEvent(int id)
        {
            return await _connection.Table<AvailableEvent>().Where(v => v.Id == id).FirstOrDefaultAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Unlike the list queries, this lookup applies no 12-hour window, so an open event with
        /// the code is found however old its UpdatedDate is; the first match is returned, or null
        /// when there is none.
        /// </summary>
        public async Task<AvailableEvent> GetAvailableEvent(string code)
        {
            return await _connection.Table<AvailableEvent>().Where(v => v.Code == code && !v.IsClosed).FirstOrDefaultAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Id is read after InsertAsync, so the caller gets whatever key the insert left on the
        /// object.
        /// </summary>
        public async Task<int> AddAvailableEvent(AvailableEvent item)
        {
            await _connection.InsertAsync(item).ConfigureAwait(false);
            return item.Id;
        }

        public async Task UpdateAvailableEvent(AvailableEvent item)
        {
            await _connection.UpdateAsync(item).ConfigureAwait(false);
        }

        /// <summary>
        /// Insert-or-update keyed on Id: when no row has the id, item is inserted; otherwise
        /// UpdateAsync writes item over the stored row.
        /// </summary>
        public async Task SaveAvailableEvent(AvailableEvent item)
        {
            var existing = await _connection.Table<AvailableEvent>().Where(x => x.Id == item.Id).FirstOrDefaultAsync();
            if (existing.IsNull())
            {
                await _connection.InsertAsync(item).ConfigureAwait(false);
            }
            else
            {
                await _connection.UpdateAsync(item).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// An unknown id is ignored without error; otherwise only IsClosed changes before the row
        /// is written back. OpenAvailableEvent below does the reverse.
        /// </summary>
        public async Task CloseAvailableEvent(int id)
        {
            var availableEvent = await _connection.Table<AvailableEvent>().Where(x => x.Id == id).FirstOrDefaultAsync();
            if (availableEvent.IsNotNull())
            {
                availableEvent.IsClosed = true;
                await _connection.UpdateAsync(availableEvent).ConfigureAwait(false);
            }
        }

        public async Task OpenAvailableEvent(int id)
        {
            var availableEvent = await _connection.Table<AvailableEvent>().Where(x => x.Id == id).FirstOrDefaultAsync();
            if (availableEvent.IsNotNull())
            {
                availableEvent.IsClosed = false;
                await _connection.UpdateAsync(availableEvent).ConfigureAwait(false);
            }
        }

        public async Task<List<CheckIn>> GetCheckIns(string schoolCode)
        {
            return await _connection.Table<CheckIn>().Where(x => x.SchoolCode == schoolCode).ToListAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Returns the first Event-type check-in for the attendee, or null; the Intervention and
        /// FlexSession lookups below differ only in the type they match.
        /// </summary>
        public async Task<CheckIn> GetEventCheckIn(int attendeeId)
        {
            return await _connection.Table<CheckIn>().Where(v => v.AttendeeId == attendeeId && v.Type == CheckInItemTypes.Event).FirstOrDefaultAsync().ConfigureAwait(false);
        }

        public async Task<CheckIn> GetInterventionCheckIn(int attendeeId)
        {
            return await _connection.Table<CheckIn>().Where(v => v.AttendeeId == attendeeId && v.Type == CheckInItemTypes.Intervention).FirstOrDefaultAsync().ConfigureAwait(false);
        }

        public async Task<CheckIn> GetFlexSessionCheckIn(int attendeeId)
        {
            return await _connection.Table<CheckIn>().Where(v => v.AttendeeId == attendeeId && v.Type == CheckInItemTypes.FlexSession).FirstOrDefaultAsync().ConfigureAwait(false);
        }

        public async Task<int> AddCheckIn(CheckIn item)
        {
            await _connection.InsertAsync(item).ConfigureAwait(false);
            return item.Id;
        }

        public async Task UpdateCheckIn(CheckIn item)
        {
            await _connection.UpdateAsync(item).ConfigureAwait(false);
        }

        /// <summary>
        /// Loads the school's check-ins through GetCheckIns and deletes them one by one.
        /// </summary>
        public async Task RemoveCheckIns(string schoolCode)
        {
            var checkIns = await GetCheckIns(schoolCode).ConfigureAwait(false);
            foreach (var checkIn in checkIns)
            {
                await _connection.DeleteAsync(checkIn).ConfigureAwait(false);
            }
        }

        public async Task<List<School>> GetSchools()
        {
            return await _connection.Table<School>().ToListAsync().ConfigureAwait(false);
        }

        public async Task<School> GetSchool(string code)
        {
            return await _connection.Table<School>().Where(v => v.Code == code).FirstOrDefaultAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Insert-or-update keyed on Code; SaveAppConfiguration and SavePerson follow the same
        /// pattern, keyed on Code and SchoolCode.
        /// </summary>
        public async Task SaveSchool(School school)
        {
            var existing = await _connection.Table<School>().Where(x => x.Code == school.Code).FirstOrDefaultAsync();
            if (existing.IsNull())
            {
                await _connection.InsertAsync(school).ConfigureAwait(false);
            }
            else
            {
                await _connection.UpdateAsync(school).ConfigureAwait(false);
            }
        }

        public async Task<Emergency> GetEmergency()
        {
            // Has no filter or ordering, so with several rows it returns whichever row the query
            // yields first; it returns null on an empty table.
            return await _connection.Table<Emergency>().FirstOrDefaultAsync().ConfigureAwait(false);
        }

        public async Task AddEmergency(Emergency emergency)
        {
            await _connection.InsertAsync(emergency).ConfigureAwait(false);
        }

        public async Task<List<SchoolNews>> GetSchoolNews()
        {
            return await _connection.Table<SchoolNews>().ToListAsync().ConfigureAwait(false);
        }

        public async Task<SchoolNews> GetSchoolNewsItem(int id)
        {
            return await _connection.Table<SchoolNews>().Where(x => x.Id == id).FirstOrDefaultAsync().ConfigureAwait(false);
        }

        public async Task AddSchoolNews(List<SchoolNews> newsItems)
        {
            // The second argument runs all inserts in one transaction, so a failure part way
            // leaves none of the list stored; the other batch Add methods do the same.
            await _connection.InsertAllAsync(newsItems, true).ConfigureAwait(false);
        }

        public async Task<AppConfiguration> GetAppConfiguration(string code)
        {
            return await _connection.Table<AppConfiguration>().Where(v => v.Code == code).FirstOrDefaultAsync().ConfigureAwait(false);
        }

        public async Task SaveAppConfiguration(AppConfiguration configuration)
        {
            var existing = await _connection.Table<AppConfiguration>().Where(x => x.Code == configuration.Code).FirstOrDefaultAsync();
            if (existing.IsNull())
            {
                await _connection.InsertAsync(configuration).ConfigureAwait(false);
            }
            else
            {
                await _connection.UpdateAsync(configuration).ConfigureAwait(false);
            }
        }

        public async Task<List<AppMenuItem>> GetAppMenuItems()
        {
            return await _connection.Table<AppMenuItem>().ToListAsync().ConfigureAwait(false);
        }

        public async Task AddAppMenuItems(List<AppMenuItem> menuItems)
        {
            await _connection.InsertAllAsync(menuItems, true).ConfigureAwait(false);
        }

        public async Task<List<Person>> GetPersons()
        {
            return await _connection.Table<Person>().ToListAsync().ConfigureAwait(false);
        }

        public async Task<Person> GetPerson(string schoolCode)
        {
            return await _connection.Table<Person>().Where(v => v.SchoolCode == schoolCode).FirstOrDefaultAsync().ConfigureAwait(false);
        }

        public async Task SavePerson(Person person)
        {
            var existing = await _connection.Table<Person>().Where(x => x.SchoolCode == person.SchoolCode).FirstOrDefaultAsync();
            if (existing.IsNull())
            {
                await _connection.InsertAsync(person).ConfigureAwait(false);
            }
            else
            {
                await _connection.UpdateAsync(person).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Only the first row for the school code is deleted, and a missing person is ignored.
        /// </summary>
        public async Task RemovePerson(string schoolCode)
        {
            var person = await GetPerson(schoolCode).ConfigureAwait(false);
            if (person.IsNotNull())
            {
                await _connection.DeleteAsync(person).ConfigureAwait(false);
            }
        }

        public async Task<List<PersonBadge>> GetPersonBadges()
        {
            return await _connection.Table<PersonBadge>().ToListAsync().ConfigureAwait(false);
        }

        public async Task AddPersonBadges(List<PersonBadge> badges)
        {
            await _connection.InsertAllAsync(badges, true).ConfigureAwait(false);
        }

        public async Task<List<PersonNotification>> GetPersonNotifications()
        {
            return await _connection.Table<PersonNotification>().ToListAsync().ConfigureAwait(false);
        }

        public async Task<List<PersonNotification>> GetRecentPersonNotifications()
        {
            // CreatedDate is compared against UTC now minus 30 days, unlike the local-clock cutoff
            // used for AvailableEvent rows.
            var endDateTime = DateTime.UtcNow.AddDays(-30);
            return await _connection.Table<PersonNotification>().Where(x => x.CreatedDate >= endDateTime).ToListAsync().ConfigureAwait(false);
        }

        public async Task<DateTime?> GetLastPersonNotificationDate()
        {
            // Sorts newest first and takes one row; an empty table yields null rather than a
            // default date.
            var lastNotification = await _connection.Table<PersonNotification>().OrderByDescending(x => x.CreatedDate).FirstOrDefaultAsync().ConfigureAwait(false);
            return !lastNotification.IsNull() ? lastNotification.CreatedDate : (DateTime?)null;
        }

        public async Task AddPersonNotifications(List<PersonNotification> notifications)
        {
            await _connection.InsertAllAsync(notifications, true).ConfigureAwait(false);
        }

        public async Task ClearTable<T>() where T : class
        {
            // Deletes every row but keeps the table. The table name is the type's simple name,
            // which is what sqlite-net uses unless a Table attribute gives another name.
            await _connection.ExecuteAsync($"delete from \"{typeof(T).Name}\"");
        }
    }
}
