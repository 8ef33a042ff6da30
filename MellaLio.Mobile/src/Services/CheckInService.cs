/*
 * Coordinates check-ins to events, interventions and flex sessions by combining the device
 * position, a local store of available check-in items and past check-ins, and a remote API.
 * Location checks read a fresh position, fall back to the last known one, and test it against a
 * target coordinate and radius. Lookup methods fetch check-in items from the API by beacon number,
 * QR code, check-in code or geolocation, retrying with a fixed delay and folding failures into a
 * RemoteDataResult status. Check-in and check-out methods send an attendee record to the API, then
 * copy the server's answer into local AvailableEvent and CheckIn rows and report an
 * AttendeeResults value. Several public methods can wrap their work in a dimmed loading dialog
 * that closes when its using block exits.
 */
using AutoMapper;
using Controls.UserDialogs.Maui;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Models.Api;
using MellaLio.Mobile.Models.Enums;

namespace MellaLio.Mobile.Services;

/// <summary>
/// Holds no mutable state of its own beyond the three injected services, so every call works only
/// from its arguments, the device, the local store and the API.
/// </summary>
public class CheckInService : ICheckInService
{
    #region Fields

    /// <summary>
    /// Turns stored AvailableEvent records into AvailableCheckInView objects for the list and
    /// detail lookups.
    /// </summary>
    private readonly IMapper _mapper;
    /// <summary>
    /// Local persistence for available check-in items and completed check-ins; check-in and
    /// check-out results are written back here after the server answers.
    /// </summary>
    private readonly IDataStore _dataStore;
    /// <summary>
    /// Sends the token-authenticated GET, POST and PUT calls to the check-in endpoints.
    /// </summary>
    private readonly IApiService _apiService;

    #endregion

    #region Constructors

    /// <summary>
    /// All three dependencies are stored as given; nothing here checks them for null, so a missing
    /// service only fails when a method first uses it.
    /// </summary>
    public CheckInService(IMapper mapper, IDataStore dataStore, IApiService apiService)
    {
        _mapper = mapper;
        _dataStore = dataStore;
        _apiService = apiService;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Returns a fresh position if one arrives in time, else the last known position, else null;
    /// every exception is swallowed and also ends in null, so callers must treat null as "position
    /// unknown" rather than as an error they can inspect.
    /// </summary>
    public async Task<Location> GetCurrentLocation(CancellationTokenSource cts)
    {
        try
        {
            // Asks for the best accuracy but gives the platform at most five seconds, trading
            // precision for a bounded wait.
            var request = new GeolocationRequest(GeolocationAccuracy.Best, TimeSpan.FromSeconds(5));
            // The caller's token source lets the UI abandon the request; ConfigureAwait(false)
            // means the rest of this method may continue off the UI thread.
            var location = await Geolocation.GetLocationAsync(request, cts.Token).ConfigureAwait(false);

            // A null fresh fix is not treated as failure yet: the cached last known position is
            // tried next, and null comes back only when both are missing.
            if (location.IsNull())
            {
                // then if the current location is null
                // and there is no last location, then we are not at the location
                var lastLocation = await Geolocation.GetLastKnownLocationAsync().ConfigureAwait(false);
                if (lastLocation.IsNull()) return null;
                return lastLocation;
            }

            return location;
        }
        catch (FeatureNotSupportedException)
        {
            // Handle not supported on device exception
        }
        catch (FeatureNotEnabledException)
        {
            // Handle not enabled on device exception
        }
        catch (PermissionException)
        {
            // Handle permission exception
        }
        catch (Exception)
        {
            // Unable to get location
        }

        // Reached only after one of the catch blocks, so a device without location support, with
        // location turned off or without permission all look the same to callers as "no location".
        return null;
    }

    /// <summary>
    /// Public entry point that optionally shows a "Validating location..." dialog; both branches
    /// run the same private overload, so the only difference is the dialog.
    /// </summary>
    public async Task<LocationResults> ValidateCurrentLocation(decimal latitude, decimal longitude, int radius, CancellationTokenSource cts, bool showLoading)
    {
        if (showLoading)
        {
            // The dialog is disposed when the using block exits, after the awaited validation
            // finishes or throws.
            using (UserDialogs.Instance.Loading("Validating location...", isDimmedBackground: true))
            {
                return await ValidateCurrentLocation(latitude, longitude, radius, cts).ConfigureAwait(false);
            }
        }

        return await ValidateCurrentLocation(latitude, longitude, radius, cts).ConfigureAwait(false);
    }

    /// <summary>
    /// Core of location validation: gets a position and compares it with the target, never throwing
    /// because GetCurrentLocation swallows its own exceptions.
    /// </summary>
    private async Task<LocationResults> ValidateCurrentLocation(decimal latitude, decimal longitude, int radius, CancellationTokenSource cts)
    {
        var location = await GetCurrentLocation(cts).ConfigureAwait(false);
        // A missing position counts as NotAtLocation, the same answer as being outside the radius,
        // so callers cannot tell "too far" from "unknown" with this result.
        return location.IsNull() ? LocationResults.NotAtLocation : AtLocation(location, latitude, longitude, radius) ? LocationResults.AtLocation : LocationResults.NotAtLocation;
    }

    /// <summary>
    /// Pure distance test with no device access; the decimals are cast to double before the helper
    /// compares the two points against radius in whatever unit that helper uses.
    /// </summary>
    public bool AtLocation(Location location, decimal latitude, decimal longitude, int radius)
    {
        // Argument order is device latitude, device longitude, then target latitude and longitude;
        // swapping the pairs would not change a symmetric distance but mixing latitude and
        // longitude would.
        return GeoLocationHelpers.IsDistanceWithinRadius(location.Latitude, location.Longitude, (double)latitude, (double)longitude, radius);
    }

    /// <summary>
    /// Loads the available events the store treats as open and maps the whole list to views in one
    /// call.
    /// </summary>
    public async Task<IList<AvailableCheckInView>> GetOpenAvailableCheckInsView()
    {
        var availableEvents = await _dataStore.GetOpenAvailableEvents().ConfigureAwait(false);
        return _mapper.Map<List<AvailableCheckInView>>(availableEvents);
    }

    /// <summary>
    /// Same mapping as the open list, but the store filters by the given item code.
    /// </summary>
    public async Task<IList<AvailableCheckInView>> GetAvailableCheckInsView(string itemCode)
    {
        var availableEvents = await _dataStore.GetAvailableEvents(itemCode).ConfigureAwait(false);
        return _mapper.Map<List<AvailableCheckInView>>(availableEvents);
    }

    /// <summary>
    /// Same mapping, filtered by check-in code instead of item code.
    /// </summary>
    public async Task<IList<AvailableCheckInView>> GetCheckInCodeAvailableCheckInsView(string checkInCode)
    {
        var availableEvents = await _dataStore.GetCheckInCodeAvailableEvents(checkInCode).ConfigureAwait(false);
        return _mapper.Map<List<AvailableCheckInView>>(availableEvents);
    }

    /// <summary>
    /// Maps a single stored event; what comes back for a missing id depends on the store result and
    /// the mapper's handling of it.
    /// </summary>
    public async Task<AvailableCheckInView> GetAvailableCheckInView(int id)
    {
        var item = await _dataStore.GetAvailableEvent(id).ConfigureAwait(false);
        return _mapper.Map<AvailableCheckInView>(item);
    }

    /// <summary>
    /// Saves a new local available item built from a server CheckInItem plus the method and beacon
    /// number used to find it, and returns the store's result from the add.
    /// </summary>
    public async Task<int> AddAvailableCheckIn(CheckInMethods method, int beaconNumber, CheckInItem item)
    {
        // Every new record starts as NotCheckedIn and open; the attendee id is left unset, which
        // the check-out methods later read as "nothing to check out" when it is zero.
        var availableEvent = new AvailableEvent
        {
            Type = item.Type,
            Method = method,
            BeaconNumber = beaconNumber,
            Code = item.Code,
            Name = item.Name,
            Description = item.Description,
            PointValue = item.PointValue,
            GrayPointValue = item.GrayPointValue,

            CheckInStatus = CheckInStatus.NotCheckedIn,
            IsClosed = false,

            CreatedDate = DateTime.Now,
            UpdatedDate = DateTime.Now
        };

        // The int returned is whatever AddAvailableEvent yields; callers use it as the record's
        // identity or a success count depending on that store method.
        return await _dataStore.AddAvailableEvent(availableEvent).ConfigureAwait(false);
    }

    /// <summary>
    /// Refreshes the editable fields of a stored item from newer server data; type, method, code
    /// and check-in status are left as they were.
    /// </summary>
    public async Task UpdateAvailableCheckIn(int id, int beaconNumber, CheckInItem item)
    {
        var availableEvent = await _dataStore.GetAvailableEvent(id).ConfigureAwait(false);
        // An unknown id is ignored silently, so callers get no signal that nothing was updated.
        if (availableEvent.IsNull()) return;

        availableEvent.BeaconNumber = beaconNumber;
        availableEvent.Name = item.Name;
        availableEvent.Description = item.Description;
        availableEvent.PointValue = item.PointValue;
        availableEvent.GrayPointValue = item.GrayPointValue;
        availableEvent.UpdatedDate = DateTime.Now;

        await _dataStore.UpdateAvailableEvent(availableEvent).ConfigureAwait(false);
    }

    /// <summary>
    /// Delegates entirely to the store; closing removes the item from the open list returned by
    /// GetOpenAvailableCheckInsView if the store filters on IsClosed.
    /// </summary>
    public async Task CloseAvailableCheckIn(int id)
    {
        await _dataStore.CloseAvailableEvent(id).ConfigureAwait(false);
    }

    /// <summary>
    /// Reverses CloseAvailableCheckIn through the store.
    /// </summary>
    public async Task OpenAvailableCheckIn(int id)
    {
        await _dataStore.OpenAvailableEvent(id).ConfigureAwait(false);
    }

    /// <summary>
    /// Looks up the check-in item tied to a beacon number; it never throws, and on any failure Item
    /// is an empty CheckInItem rather than null so callers can read it safely.
    /// </summary>
    public async Task<RemoteDataResult<CheckInItem>> GetRemoteCheckInBeaconItem(int beaconNumber)
    {
        try
        {
            // Up to two retries with a fixed two-second wait each, so a call that keeps failing
            // takes at least about four seconds of waiting before the last response is used.
            var response = await _apiService.TokenGetAndRetryItemAsync<CheckInItem>(new Uri($"/api/v2/checkin/beacon/{beaconNumber}"), _ => TimeSpan.FromSeconds(2), totalRetries: 2, onRetry: OnWaitAndRetry).ConfigureAwait(false);

            // IsSuccessCode decides the split; only on success does the server's item reach the
            // caller.
            if (response.StatusCode.IsSuccessCode())
            {
                RemoteDataResult<CheckInItem> result = new RemoteDataResult<CheckInItem>
                { Response = RemoteDataResultTypes.Success, Item = response.Item };
                return result;
            }
            else
            {
                // Item is filled before Response is chosen, so every failure shape carries the
                // same empty item.
                RemoteDataResult<CheckInItem> result = new RemoteDataResult<CheckInItem>
                { Item = new CheckInItem() };

                // 401 becomes Unauthorized and 410 becomes AppUpdateRequired; any other
                // non-success code, for example a 500, is reported as NotFound.
                switch (response.StatusCode)
                {
                    case System.Net.HttpStatusCode.Unauthorized:
                        result.Response = RemoteDataResultTypes.Unauthorized;
                        break;
                    case System.Net.HttpStatusCode.Gone:
                        result.Response = RemoteDataResultTypes.AppUpdateRequired;
                        break;
                    default:
                        result.Response = RemoteDataResultTypes.NotFound;
                        break;
                }

                return result;
            }
        }
        catch (Exception)
        {
            // Network errors and exceptions from the API service are reported exactly like a
            // missing item, so callers see NotFound for both.
            return new RemoteDataResult<CheckInItem>
            { Response = RemoteDataResultTypes.NotFound, Item = new CheckInItem() };
        }
    }

    /// <summary>
    /// Wraps the QR lookup in an optional loading dialog with no message; the lookup itself is done
    /// by GetRemoteCheckInQrCodeResult.
    /// </summary>
    public async Task<RemoteDataResult<CheckInItem>> GetRemoteCheckInQrCodeItem(string qrCode, bool showLoading = false)
    {
        if (showLoading)
        {
            using (UserDialogs.Instance.Loading(isDimmedBackground: true))
            {
                return await GetRemoteCheckInQrCodeResult(qrCode).ConfigureAwait(false);
            }
        }

        return await GetRemoteCheckInQrCodeResult(qrCode).ConfigureAwait(false);
    }

    public async Task<RemoteDataResult<CheckInItem>> GetRemoteCheckInCodeItem(string checkInCode, bool showLoading = false)
    {
        if (showLoading)
        {
            using (UserDialogs.Instance.Loading(isDimmedBackground: true))
            {
                return await GetRemoteCheckInCodeResult(checkInCode).ConfigureAwait(false);
            }
        }

        return await GetRemoteCheckInCodeResult(checkInCode).ConfigureAwait(false);
    }

    /// <summary>
    /// Optional dialog wrapper around the geolocation lookup, which returns a list of candidate
    /// items rather than a single one.
    /// </summary>
    public async Task<RemoteDataResult<CheckInItem>> GetRemoteCheckInLocationItems(bool showLoading = false)
    {
        if (showLoading)
        {
            using (UserDialogs.Instance.Loading(isDimmedBackground: true))
            {
                return await GetRemoteCheckInLocationResult().ConfigureAwait(false);
            }
        }

        return await GetRemoteCheckInLocationResult().ConfigureAwait(false);
    }

    /// <summary>
    /// Same status handling as the single-item lookups, but results travel in Items; failures yield
    /// an empty list so callers can iterate without a null check.
    /// </summary>
    private async Task<RemoteDataResult<CheckInItem>> GetRemoteCheckInLocationResult()
    {
        try
        {
            // Uses the list variant of the retrying GET, with the same two retries and two-second
            // wait as the other lookups.
            var response = await _apiService.TokenGetAndRetryItemsAsync<CheckInItem>(new Uri("/api/v2/checkin/geolocation"), _ => TimeSpan.FromSeconds(2), totalRetries: 2, onRetry: OnWaitAndRetry).ConfigureAwait(false);

            if (response.StatusCode.IsSuccessCode())
            {
                RemoteDataResult<CheckInItem> result = new RemoteDataResult<CheckInItem>
                { Response = RemoteDataResultTypes.Success, Items = response.Items };
                return result;
            }
            else
            {
                // An empty list, not null, stands for "no items" on every failure path in this
                // method.
                RemoteDataResult<CheckInItem> result = new RemoteDataResult<CheckInItem>
                { Items = new List<CheckInItem>() };

                switch (response.StatusCode)
                {
                    case System.Net.HttpStatusCode.Unauthorized:
                        result.Response = RemoteDataResultTypes.Unauthorized;
                        break;
                    case System.Net.HttpStatusCode.Gone:
                        result.Response = RemoteDataResultTypes.AppUpdateRequired;
                        break;
                    default:
                        result.Response = RemoteDataResultTypes.NotFound;
                        break;
                }

                return result;
            }
        }
        catch (Exception)
        {
            return new RemoteDataResult<CheckInItem>
            { Response = RemoteDataResultTypes.NotFound, Items = new List<CheckInItem>() };
        }
    }

    /// <summary>
    /// Looks up an item by check-in code; the code is appended to the path as given, without
    /// encoding.
    /// </summary>
    private async Task<RemoteDataResult<CheckInItem>> GetRemoteCheckInCodeResult(string checkInCode)
    {
        var url = new Uri("/api/v2/checkin/checkincode/" + checkInCode);

        try
        {
            var response = await _apiService.TokenGetAndRetryItemAsync<CheckInItem>(url, _ => TimeSpan.FromSeconds(2), totalRetries: 2, onRetry: OnWaitAndRetry).ConfigureAwait(false);

            if (response.StatusCode.IsSuccessCode())
            {
                RemoteDataResult<CheckInItem> result = new RemoteDataResult<CheckInItem>
                { Response = RemoteDataResultTypes.Success, Item = response.Item };
                return result;
            }
            else
            {
                RemoteDataResult<CheckInItem> result = new RemoteDataResult<CheckInItem>
                { Item = new CheckInItem() };

                switch (response.StatusCode)
                {
                    case System.Net.HttpStatusCode.Unauthorized:
                        result.Response = RemoteDataResultTypes.Unauthorized;
                        break;
                    case System.Net.HttpStatusCode.Gone:
                        result.Response = RemoteDataResultTypes.AppUpdateRequired;
                        break;
                    default:
                        result.Response = RemoteDataResultTypes.NotFound;
                        break;
                }

                return result;
            }
        }
        catch (Exception)
        {
            return new RemoteDataResult<CheckInItem>
            { Response = RemoteDataResultTypes.NotFound, Item = new CheckInItem() };
        }
    }

    /// <summary>
    /// QR lookup; the scanned text becomes the last path segment as given, with the same status
    /// mapping as the beacon and check-in code lookups.
    /// </summary>
    private async Task<RemoteDataResult<CheckInItem>> GetRemoteCheckInQrCodeResult(string qrCode)
    {
        try
        {
            var url = new Uri("/api/v2/checkin/qrcode/" + qrCode);

            var response = await _apiService.TokenGetAndRetryItemAsync<CheckInItem>(url, _ => TimeSpan.FromSeconds(2), totalRetries: 2, onRetry: OnWaitAndRetry).ConfigureAwait(false);

            if (response.StatusCode.IsSuccessCode())
            {
                RemoteDataResult<CheckInItem> result = new RemoteDataResult<CheckInItem>
                { Response = RemoteDataResultTypes.Success, Item = response.Item };
                return result;
            }
            else
            {
                RemoteDataResult<CheckInItem> result = new RemoteDataResult<CheckInItem>
                { Item = new CheckInItem() };

                switch (response.StatusCode)
                {
                    case System.Net.HttpStatusCode.Unauthorized:
                        result.Response = RemoteDataResultTypes.Unauthorized;
                        break;
                    case System.Net.HttpStatusCode.Gone:
                        result.Response = RemoteDataResultTypes.AppUpdateRequired;
                        break;
                    default:
                        result.Response = RemoteDataResultTypes.NotFound;
                        break;
                }

                return result;
            }
        }
        catch (Exception)
        {
            return new RemoteDataResult<CheckInItem>
            { Response = RemoteDataResultTypes.NotFound, Item = new CheckInItem() };
        }
    }

    /// <summary>
    /// Returns this school's past check-ins as display rows, newest arrival first.
    /// </summary>
    public async Task<List<CheckInItemView>> GetCheckIns(string schoolCode)
    {
        var checkIns = await _dataStore.GetCheckIns(schoolCode).ConfigureAwait(false);

        // The name comes from EventName when IsEvent is true and InterventionName otherwise, which
        // is where both intervention and flex session check-ins store their name.
        return checkIns
            .Select(x =>
                new CheckInItemView
                {
                    Id = x.Id,
                    Name = x.IsEvent ? x.EventName : x.InterventionName,
                    ArrivedDateLocal = x.ArrivedDateLocal,
                    DepartedDateLocal = x.DepartedDateLocal,
                    IsDefault = false
                }).OrderByDescending(x => x.ArrivedDateLocal).ToList();
    }

    /// <summary>
    /// Checks the user in to an event: resolves or builds the local item, posts the arrival, then
    /// records the server's outcome locally; every caught exception becomes Error.
    /// </summary>
    public async Task<AttendeeResults> CheckInEventAttendee(AvailableCheckInView checkInView)
    {
        try
        {
            if (checkInView.IsNull()) return AttendeeResults.Error;

            AvailableEvent availableEvent;

            // A view with an id is reloaded from the store so later saves update that row; a view
            // without one is turned into a new unsaved record.
            if (checkInView.HasId)
                availableEvent = await _dataStore.GetAvailableEvent(checkInView.Id).ConfigureAwait(false);
            else
            {
                // This record has no id yet, so a later SaveAvailableEvent on it adds a new row
                // rather than updating one, depending on the store's save logic.
                availableEvent = new AvailableEvent
                {
                    Type = checkInView.Type,
                    Method = checkInView.Method,
                    BeaconNumber = checkInView.BeaconNumber,
                    CheckInCode = checkInView.CheckInCode,
                    Code = checkInView.Code,
                    Name = checkInView.Name,
                    Description = checkInView.Description,
                    PointValue = checkInView.PointValue,
                    GrayPointValue = checkInView.GrayPointValue,
                    IsClosed = false,
                    CreatedDate = checkInView.CreatedDate,
                };
            }

            // Covers a stored id that no longer exists in the store.
            if (availableEvent.IsNull()) return AttendeeResults.Error;

            // One timestamp feeds both the UTC and local arrival fields, so they describe the same
            // instant.
            DateTime arrivedDate = DateTime.Now;
            // The dialog spans only the network call and local writes; every return inside the
            // block closes it.
            using (UserDialogs.Instance.Loading(isDimmedBackground: true))
            {
                var newAttendee = new EventAttendeeCheckIn
                {
                    Event = new Event(availableEvent.Code),

                    ArrivedDate = arrivedDate.ToUniversalTime(),
                    ArrivedDateLocal = DateTime.SpecifyKind(arrivedDate, DateTimeKind.Unspecified),

                    Source = new DataSource(DeviceHelpers.GetSourceId(DeviceInfo.Platform, DeviceInfo.Idiom))
                };

                // The POST answers with a status code and an item whose Result states the server's
                // decision.
                var response = await _apiService.PostTokenDataAsync<EventAttendeeCheckIn>(new Uri("/api/v2/checkin/event/checkin"), newAttendee).ConfigureAwait(false);
                if (!response.StatusCode.IsSuccessCode()) return AttendeeResults.Error;

                // The server already has an open check-in; its attendee id is kept so a later
                // check-out can send it.
                if (response.Item.Result == CheckInResults.AlreadyCheckedIn)
                {
                    availableEvent.AttendeeId = response.Item.Id;
                    availableEvent.CheckInStatus = CheckInStatus.AlreadyCheckedIn;
                    availableEvent.UpdatedDate = response.Item.ArrivedDateLocal;
                    // The already-checked-in state is stored only for location or beacon items, so
                    // other methods record nothing locally here.
                    if (availableEvent.IsLocationCheckIn || availableEvent.IsBeaconCheckIn)
                        await _dataStore.SaveAvailableEvent(availableEvent);
                    return AttendeeResults.AlreadyCheckedIn;
                }

                // Here the server reports a finished visit; the item is marked accordingly and its
                // time is taken from the server's departure.
                if (response.Item.Result == CheckInResults.AlreadyCheckedOut)
                {
                    availableEvent.AttendeeId = response.Item.Id;
                    availableEvent.CheckInStatus = CheckInStatus.AlreadyCheckedOut;
                    // If the server sends no departure time, .Value throws and the outer catch
                    // turns the call into Error.
                    availableEvent.UpdatedDate = response.Item.DepartedDateLocal.Value;
                    if (availableEvent.IsLocationCheckIn || availableEvent.IsBeaconCheckIn)
                        await _dataStore.SaveAvailableEvent(availableEvent);
                    return AttendeeResults.AlreadyCheckedOut;
                }

                // These refusals change nothing locally and map one to one onto AttendeeResults
                // values.
                if (response.Item.Result == CheckInResults.NotTicketed) return AttendeeResults.NotTicketed;
                if (response.Item.Result == CheckInResults.LimitReached) return AttendeeResults.AtLimit;
                if (response.Item.Result == CheckInResults.NoPrivileges) return AttendeeResults.NoPrivileges;

                // Only a real check-in creates a local CheckIn row; any Result not handled above
                // falls through to Error.
                if (response.Item.Result == CheckInResults.CheckedIn)
                {
                    var localCheckIn = new CheckIn
                    {
                        SchoolCode = Settings.SchoolCode,
                        Type = CheckInItemTypes.Event,
                        AttendeeId = response.Item.Id,
                        EventCode = availableEvent.Code,
                        EventName = availableEvent.Name,
                        ArrivedDateLocal = newAttendee.ArrivedDateLocal,
                        IsTicketed = false,
                        CreatedDate = DateTime.Now,
                        UpdatedDate = DateTime.Now
                    };

                    // The available item is updated only when the store reports a positive result
                    // from the add; otherwise the method returns Error.
                    if (await _dataStore.AddCheckIn(localCheckIn).ConfigureAwait(false) > 0)
                    {
                        availableEvent.AttendeeId = localCheckIn.AttendeeId;
                        availableEvent.CheckInStatus = CheckInStatus.CheckedIn;
                        availableEvent.UpdatedDate = newAttendee.ArrivedDateLocal;
                        await _dataStore.SaveAvailableEvent(availableEvent);
                        return AttendeeResults.CheckedIn;
                    }
                }
            }

            // Reached for unhandled Result values or when the local add did not report success.
            return AttendeeResults.Error;
        }
        catch
        {
            return AttendeeResults.Error;
        }
    }

    /// <summary>
    /// Checks the user out of an event using the attendee id saved at check-in, then marks the
    /// local records as checked out.
    /// </summary>
    public async Task<AttendeeResults> CheckOutEventAttendee(int itemId)
    {
        var item = await _dataStore.GetAvailableEvent(itemId).ConfigureAwait(false);

        // if the item or attendee Id isn't in the db
        // then there is nothing to check out
        if (item.IsNull()) return AttendeeResults.Error;
        // A zero attendee id means no check-in was recorded for this item, which is reported as
        // AlreadyCheckedOut rather than as an error.
        if (item.AttendeeId == 0) return AttendeeResults.AlreadyCheckedOut;

        // The same instant supplies the UTC and local departure fields.
        DateTime departedDate = DateTime.Now;
        using (UserDialogs.Instance.Loading(isDimmedBackground: true))
        {
            var attendee = new EventAttendeeCheckIn
            {
                Id = item.AttendeeId,
                Event = new Event(item.Code),

                DepartedDate = departedDate.ToUniversalTime(),
                DepartedDateLocal = DateTime.SpecifyKind(departedDate, DateTimeKind.Unspecified),

                Source = new DataSource(DeviceHelpers.GetSourceId(DeviceInfo.Platform, DeviceInfo.Idiom))
            };

            // Only the API call and the local updates are guarded; the earlier store lookup is
            // outside this try.
            try
            {
                // The PUT yields a status code, which is compared both through IsSuccessCode and
                // directly with NotFound below.
                var response = await _apiService.PutTokenDataAsync<EventAttendeeCheckIn>(new Uri("/api/v2/checkin/event/checkout"), attendee).ConfigureAwait(false);

                // On success the local CheckIn row is closed first, then the available item; a 404
                // afterwards is read as already checked out and any other failure as Error.
                if (response.IsSuccessCode())
                {
                    // The local check-in is found by attendee id; if it is missing, only the
                    // available item is updated.
                    var localCheckIn = await _dataStore.GetEventCheckIn(item.AttendeeId).ConfigureAwait(false);
                    if (localCheckIn.IsNotNull())
                    {
                        localCheckIn.DepartedDateLocal = attendee.DepartedDateLocal;
                        localCheckIn.UpdatedDate = DateTime.Now;
                        await _dataStore.UpdateCheckIn(localCheckIn).ConfigureAwait(false);
                    }

                    // The item's UpdatedDate takes the departure time sent to the server so that
                    // both records carry one time.
                    item.CheckInStatus = CheckInStatus.CheckedOut;
                    item.UpdatedDate = Convert.ToDateTime(attendee.DepartedDateLocal);
                    await _dataStore.SaveAvailableEvent(item);
                    return AttendeeResults.CheckedOut;
                }
                else if (response == System.Net.HttpStatusCode.NotFound)
                    return AttendeeResults.AlreadyCheckedOut;
                else
                    return AttendeeResults.Error;
            }
            catch
            {
                return AttendeeResults.Error;
            }
        }
    }

    /// <summary>
    /// Intervention version of the check-in flow: same steps as the event method, but posts to the
    /// intervention endpoint and handles sign-up and eligibility refusals.
    /// </summary>
    public async Task<AttendeeResults> CheckInInterventionAttendee(AvailableCheckInView checkInView)
    {
        try
        {
            if (checkInView.IsNull()) return AttendeeResults.Error;

            AvailableEvent availableEvent;

            if (checkInView.HasId)
                availableEvent = await _dataStore.GetAvailableEvent(checkInView.Id).ConfigureAwait(false);
            else
            {
                availableEvent = new AvailableEvent
                {
                    Type = checkInView.Type,
                    Method = checkInView.Method,
                    BeaconNumber = checkInView.BeaconNumber,
                    CheckInCode = checkInView.CheckInCode,
                    Code = checkInView.Code,
                    Name = checkInView.Name,
                    Description = checkInView.Description,
                    PointValue = checkInView.PointValue,
                    GrayPointValue = checkInView.GrayPointValue,
                    IsClosed = false,
                    CreatedDate = checkInView.CreatedDate,
                };
            }

            if (availableEvent.IsNull()) return AttendeeResults.Error;

            DateTime arrivedDate = DateTime.Now;
            using (UserDialogs.Instance.Loading(isDimmedBackground: true))
            {
                var newAttendee = new InterventionAttendeeCheckIn
                {
                    Intervention = new Intervention(availableEvent.Code),

                    ArrivedDate = arrivedDate.ToUniversalTime(),
                    ArrivedDateLocal = DateTime.SpecifyKind(arrivedDate, DateTimeKind.Unspecified),

                    Source = new DataSource(DeviceHelpers.GetSourceId(DeviceInfo.Platform, DeviceInfo.Idiom))
                };

                var response = await _apiService.PostTokenDataAsync<InterventionAttendeeCheckIn>(new Uri("/api/v2/checkin/intervention/checkin"), newAttendee).ConfigureAwait(false);
                if (!response.StatusCode.IsSuccessCode()) return AttendeeResults.Error;

                if (response.Item.Result == CheckInResults.AlreadyCheckedIn)
                {
                    availableEvent.AttendeeId = response.Item.Id;
                    availableEvent.CheckInStatus = CheckInStatus.AlreadyCheckedIn;
                    availableEvent.UpdatedDate = response.Item.ArrivedDateLocal;
                    if (availableEvent.IsLocationCheckIn || availableEvent.IsBeaconCheckIn)
                        await _dataStore.SaveAvailableEvent(availableEvent);
                    return AttendeeResults.AlreadyCheckedIn;
                }

                if (response.Item.Result == CheckInResults.AlreadyCheckedOut)
                {
                    availableEvent.AttendeeId = response.Item.Id;
                    availableEvent.CheckInStatus = CheckInStatus.AlreadyCheckedOut;
                    availableEvent.UpdatedDate = response.Item.DepartedDateLocal.Value;
                    if (availableEvent.IsLocationCheckIn || availableEvent.IsBeaconCheckIn)
                        await _dataStore.SaveAvailableEvent(availableEvent);
                    return AttendeeResults.AlreadyCheckedOut;
                }

                // Interventions can refuse for not signed up, not eligible or limit reached; each
                // returns without touching local data.
                if (response.Item.Result == CheckInResults.NotSignedUp) return AttendeeResults.NotSignedUp;
                if (response.Item.Result == CheckInResults.NotEligible) return AttendeeResults.NotEligible;
                if (response.Item.Result == CheckInResults.LimitReached) return AttendeeResults.AtLimit;

                if (response.Item.Result == CheckInResults.CheckedIn)
                {
                    // The local row uses the intervention fields and type, which GetCheckIns reads
                    // as the non-event name.
                    var localCheckIn = new CheckIn
                    {
                        SchoolCode = Settings.SchoolCode,
                        Type = CheckInItemTypes.Intervention,
                        AttendeeId = response.Item.Id,
                        InterventionCode = availableEvent.Code,
                        InterventionName = availableEvent.Name,
                        ArrivedDateLocal = newAttendee.ArrivedDateLocal,
                        IsTicketed = false,
                        CreatedDate = DateTime.Now,
                        UpdatedDate = DateTime.Now
                    };

                    if (await _dataStore.AddCheckIn(localCheckIn).ConfigureAwait(false) > 0)
                    {
                        availableEvent.AttendeeId = localCheckIn.AttendeeId;
                        availableEvent.CheckInStatus = CheckInStatus.CheckedIn;
                        availableEvent.UpdatedDate = newAttendee.ArrivedDateLocal;
                        await _dataStore.SaveAvailableEvent(availableEvent);
                        return AttendeeResults.CheckedIn;
                    }
                }
            }

            return AttendeeResults.Error;
        }
        catch
        {
            return AttendeeResults.Error;
        }
    }

    /// <summary>
    /// Intervention check-out, matching the event check-out but calling the intervention endpoint
    /// and looking up the local row with GetInterventionCheckIn.
    /// </summary>
    public async Task<AttendeeResults> CheckOutInterventionAttendee(int itemId)
    {
        var item = await _dataStore.GetAvailableEvent(itemId).ConfigureAwait(false);

        // if the item or attendee Id isn't in the db
        // then there is nothing to check out
        if (item.IsNull()) return AttendeeResults.Error;
        if (item.AttendeeId == 0) return AttendeeResults.AlreadyCheckedOut;

        DateTime departedDate = DateTime.Now;
        using (UserDialogs.Instance.Loading(isDimmedBackground: true))
        {
            var attendee = new InterventionAttendeeCheckIn
            {
                Id = item.AttendeeId,
                Intervention = new Intervention(item.Code),

                DepartedDate = departedDate.ToUniversalTime(),
                DepartedDateLocal = DateTime.SpecifyKind(departedDate, DateTimeKind.Unspecified),

                Source = new DataSource(DeviceHelpers.GetSourceId(DeviceInfo.Platform, DeviceInfo.Idiom))
            };

            try
            {
                var response = await _apiService.PutTokenDataAsync<InterventionAttendeeCheckIn>(new Uri("/api/v2/checkin/intervention/checkout"), attendee).ConfigureAwait(false);

                if (response.IsSuccessCode())
                {
                    var localCheckIn = await _dataStore.GetInterventionCheckIn(item.AttendeeId).ConfigureAwait(false);
                    if (localCheckIn.IsNotNull())
                    {
                        localCheckIn.DepartedDateLocal = attendee.DepartedDateLocal;
                        localCheckIn.UpdatedDate = DateTime.Now;
                        await _dataStore.UpdateCheckIn(localCheckIn).ConfigureAwait(false);
                    }

                    item.CheckInStatus = CheckInStatus.CheckedOut;
                    item.UpdatedDate = Convert.ToDateTime(attendee.DepartedDateLocal);
                    await _dataStore.SaveAvailableEvent(item);
                    return AttendeeResults.CheckedOut;
                }
                else if (response == System.Net.HttpStatusCode.NotFound)
                    return AttendeeResults.AlreadyCheckedOut;
                else
                    return AttendeeResults.Error;
            }
            catch
            {
                return AttendeeResults.Error;
            }
        }
    }

    /// <summary>
    /// Flex session check-in, following the same steps as the event and intervention methods with
    /// its own endpoint and an extra Restricted refusal.
    /// </summary>
    public async Task<AttendeeResults> CheckInFlexSessionAttendee(AvailableCheckInView checkInView)
    {
        try
        {
            if (checkInView.IsNull()) return AttendeeResults.Error;

            AvailableEvent availableEvent;

            if (checkInView.HasId)
                availableEvent = await _dataStore.GetAvailableEvent(checkInView.Id).ConfigureAwait(false);
            else
            {
                availableEvent = new AvailableEvent
                {
                    Type = checkInView.Type,
                    Method = checkInView.Method,
                    BeaconNumber = checkInView.BeaconNumber,
                    CheckInCode = checkInView.CheckInCode,
                    Code = checkInView.Code,
                    Name = checkInView.Name,
                    Description = checkInView.Description,
                    PointValue = checkInView.PointValue,
                    GrayPointValue = checkInView.GrayPointValue,
                    IsClosed = false,
                    CreatedDate = checkInView.CreatedDate,
                };
            }

            if (availableEvent.IsNull()) return AttendeeResults.Error;

            DateTime arrivedDate = DateTime.Now;
            using (UserDialogs.Instance.Loading(isDimmedBackground: true))
            {
                var newAttendee = new FlexSessionAttendeeCheckIn
                {
                    Session = new FlexSession(availableEvent.Code),

                    ArrivedDate = arrivedDate.ToUniversalTime(),
                    ArrivedDateLocal = DateTime.SpecifyKind(arrivedDate, DateTimeKind.Unspecified),

                    Source = new DataSource(DeviceHelpers.GetSourceId(DeviceInfo.Platform, DeviceInfo.Idiom))
                };

                var response = await _apiService.PostTokenDataAsync<FlexSessionAttendeeCheckIn>(new Uri("/api/v2/checkin/session/checkin"), newAttendee).ConfigureAwait(false);
                if (!response.StatusCode.IsSuccessCode()) return AttendeeResults.Error;

                if (response.Item.Result == CheckInResults.AlreadyCheckedIn)
                {
                    availableEvent.AttendeeId = response.Item.Id;
                    availableEvent.CheckInStatus = CheckInStatus.AlreadyCheckedIn;
                    availableEvent.UpdatedDate = response.Item.ArrivedDateLocal;
                    if (availableEvent.IsLocationCheckIn || availableEvent.IsBeaconCheckIn)
                        await _dataStore.SaveAvailableEvent(availableEvent);
                    return AttendeeResults.AlreadyCheckedIn;
                }

                if (response.Item.Result == CheckInResults.AlreadyCheckedOut)
                {
                    availableEvent.AttendeeId = response.Item.Id;
                    availableEvent.CheckInStatus = CheckInStatus.AlreadyCheckedOut;
                    availableEvent.UpdatedDate = response.Item.DepartedDateLocal.Value;
                    if (availableEvent.IsLocationCheckIn || availableEvent.IsBeaconCheckIn)
                        await _dataStore.SaveAvailableEvent(availableEvent);
                    return AttendeeResults.AlreadyCheckedOut;
                }

                if (response.Item.Result == CheckInResults.NotSignedUp) return AttendeeResults.NotSignedUp;
                if (response.Item.Result == CheckInResults.NotEligible) return AttendeeResults.NotEligible;
                // Restricted is a refusal handled only by flex sessions; like the other refusals
                // it leaves local data unchanged.
                if (response.Item.Result == CheckInResults.Restricted) return AttendeeResults.Restricted;
                if (response.Item.Result == CheckInResults.LimitReached) return AttendeeResults.AtLimit;

                if (response.Item.Result == CheckInResults.CheckedIn)
                {
                    // Flex session check-ins are stored with type FlexSession but in the
                    // intervention code and name fields.
                    var localCheckIn = new CheckIn
                    {
                        SchoolCode = Settings.SchoolCode,
                        Type = CheckInItemTypes.FlexSession,
                        AttendeeId = response.Item.Id,
                        InterventionCode = availableEvent.Code,
                        InterventionName = availableEvent.Name,
                        ArrivedDateLocal = newAttendee.ArrivedDateLocal,
                        IsTicketed = false,
                        CreatedDate = DateTime.Now,
                        UpdatedDate = DateTime.Now
                    };

                    if (await _dataStore.AddCheckIn(localCheckIn).ConfigureAwait(false) > 0)
                    {
                        availableEvent.AttendeeId = localCheckIn.AttendeeId;
                        availableEvent.CheckInStatus = CheckInStatus.CheckedIn;
                        availableEvent.UpdatedDate = newAttendee.ArrivedDateLocal;
                        await _dataStore.SaveAvailableEvent(availableEvent);
                        return AttendeeResults.CheckedIn;
                    }
                }
            }

            return AttendeeResults.Error;
        }
        catch
        {
            return AttendeeResults.Error;
        }
    }

    /// <summary>
    /// Flex session check-out; the attendee id alone identifies the visit, and a 404 from the
    /// server is reported as AlreadyCheckedOut.
    /// </summary>
    public async Task<AttendeeResults> CheckOutFlexSessionAttendee(int itemId)
    {
        var item = await _dataStore.GetAvailableEvent(itemId).ConfigureAwait(false);

        // if the item or attendee Id isn't in the db
        // then there is nothing to check out
        if (item.IsNull()) return AttendeeResults.Error;
        if (item.AttendeeId == 0) return AttendeeResults.AlreadyCheckedOut;

        DateTime departedDate = DateTime.Now;
        using (UserDialogs.Instance.Loading(isDimmedBackground: true))
        {
            // Unlike the event and intervention check-outs, no session object is attached, so the
            // server gets only the attendee id, times and source.
            var attendee = new FlexSessionAttendeeCheckIn
            {
                Id = item.AttendeeId,

                DepartedDate = departedDate.ToUniversalTime(),
                DepartedDateLocal = DateTime.SpecifyKind(departedDate, DateTimeKind.Unspecified),

                Source = new DataSource(DeviceHelpers.GetSourceId(DeviceInfo.Platform, DeviceInfo.Idiom))
            };

            try
            {
                var response = await _apiService.PutTokenDataAsync<FlexSessionAttendeeCheckIn>(new Uri("/api/v2/checkin/session/checkout"), attendee).ConfigureAwait(false);

                if (response.IsSuccessCode())
                {
                    var localCheckIn = await _dataStore.GetFlexSessionCheckIn(item.AttendeeId).ConfigureAwait(false);
                    if (localCheckIn.IsNotNull())
                    {
                        localCheckIn.DepartedDateLocal = attendee.DepartedDateLocal;
                        localCheckIn.UpdatedDate = DateTime.Now;
                        await _dataStore.UpdateCheckIn(localCheckIn).ConfigureAwait(false);
                    }

                    item.CheckInStatus = CheckInStatus.CheckedOut;
                    item.UpdatedDate = Convert.ToDateTime(attendee.DepartedDateLocal);
                    await _dataStore.SaveAvailableEvent(item);
                    return AttendeeResults.CheckedOut;
                }
                else if (response == System.Net.HttpStatusCode.NotFound)
                    return AttendeeResults.AlreadyCheckedOut;
                else
                    return AttendeeResults.Error;
            }
            catch
            {
                return AttendeeResults.Error;
            }
        }
    }

    /// <summary>
    /// Retry callback for the lookup calls; it ignores the exception and delay and returns a task
    /// that does nothing, so retries run without logging or UI feedback.
    /// </summary>
    private Task OnWaitAndRetry(Exception e, TimeSpan timeSpan)
    => Task.Factory.StartNew(() => { });

    #endregion
}
