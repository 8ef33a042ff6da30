/*
 * Drives the check-in page. It lists cached check-in items and finds new ones by combining a
 * four-second Bluetooth beacon scan with a GPS location match. When the user taps an item, it
 * walks that item through validation to a confirm popup, then to the server check-in or check-out
 * call. Items come from ICheckInService and are merged into ItemList, newest first, and expired
 * ones are closed on every load. Confirm and permission popups report back through ReverseInit,
 * which performs the actual check-in, check-out or permission request. The beacon subscription in
 * _scanner and the location token source in cts are shared across flows and torn down when the
 * view disappears.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Controls.UserDialogs.Maui;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Models.Api;
using MellaLio.Mobile.Models.Enums;
using MellaLio.Mobile.Services;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Networking;
using Shiny;
using Shiny.Beacons;

namespace MellaLio.Mobile
{
    public class CheckInPageModel : BasePageModel
    {
        private readonly IPermissionsService _permissionsService;
        private readonly ICheckInService _checkInService;
        /// <summary>
        /// Source of beacon access checks and ranging observables. StartRanging and the beacon
        /// branch of ValidateItem both scan the same region name and UUID.
        /// </summary>
        private readonly IBeaconRangingManager _beaconManager;
        private readonly ILoggingService _loggingService;

        /// <summary>
        /// Subscription of the beacon scan in progress, or null when none is running. Each scan
        /// callback disposes and clears it, and ViewIsDisappearing does the same to stop a scan
        /// early.
        /// </summary>
        private IDisposable _scanner;
        /// <summary>
        /// Token source for the latest location lookup. Every location call replaces it with a new
        /// one, so ViewIsDisappearing cancels only the most recent lookup.
        /// </summary>
        private CancellationTokenSource cts;

        /// <summary>
        /// Set to true only when iOS reports location permission as Denied. ReverseInit reads it to
        /// decide whether a returning permission Alert is shown again instead of requesting access.
        /// </summary>
        private bool LocationAccessDisabled
        {
            get => locationAccessDisabled;
            set
            {
                if (locationAccessDisabled == value)
                    return;
                locationAccessDisabled = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Returns NotRequired without touching location services when the item does not ask for
        /// location confirmation. Otherwise it asks the service whether the device is within the
        /// item's radius of its coordinates.
        /// </summary>
        private async Task<LocationResults> ValidateLocation(CheckInItem checkInItem)
        {
            if (checkInItem.ConfirmLocation)
            {
                // A fresh source means a token cancelled on an earlier disappearance cannot affect
                // this lookup, while ViewIsDisappearing can still cancel this one.
                cts = new CancellationTokenSource();
                var locationResult = await _checkInService.ValidateCurrentLocation(checkInItem.LocationLatitude, checkInItem.LocationLongitude, checkInItem.LocationRadius, cts);

                return locationResult;
            }

            return LocationResults.NotRequired;
        }

        /// <summary>
        /// Rebuilds ItemList as a new collection ordered by UpdatedDate, newest first. Replacing
        /// the collection raises one property change for the whole list.
        /// </summary>
        private void DisplayItems(IEnumerable<AvailableCheckInView> items)
        {
            var orderItems = items.OrderByDescending(x => x.UpdatedDate);
            ItemList = new ObservableCollection<AvailableCheckInView>(orderItems);
        }

        /// <summary>
        /// Reads the open cached items, closes and drops every expired one, then shows what
        /// remains. It runs on every tab appearance, on pull-to-refresh, and after each check-in or
        /// check-out call.
        /// </summary>
        private async Task LoadData()
        {
            // Clear out expired cached items first
            var availableCheckIns = await _checkInService.GetOpenAvailableCheckInsView();

            // ToList takes a snapshot of the expired items, so the loop can remove them from
            // availableCheckIns while iterating.
            var expiredList = availableCheckIns.Where(x => x.IsExpired).ToList();
            if (expiredList.Any())
            {
                foreach (var item in expiredList)
                {
                    // The item is closed in the service before it is removed locally, so it leaves
                    // the display only after its close call has returned.
                    await _checkInService.CloseAvailableCheckIn(item.Id);
                    availableCheckIns.Remove(item);
                }
            }

            DisplayItems(availableCheckIns);
        }

        /// <summary>
        /// Shows at most one error popup, taking the first branch that matches. Each branch
        /// requires both the location side and the beacon side to report a failure, so when one
        /// side found events no branch matches. For example, no location available combined with a
        /// beacon HasEvents result shows nothing.
        /// </summary>
        private async Task ShowFindEventsResult(FindLocationItemsResult locationResult, BeaconRangingResult rangingResult)
        {
            if (locationResult.NoLocationAvailable && rangingResult.NoBluetoothAvailable)
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.EventsNotFoundLocationAndBluetoothNotEnabled(), true);
            else if (locationResult.NoEventsFound && rangingResult.NoEventsFound)
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.EventsNotFound(), true);
            else if (locationResult.NoEventsFound && (rangingResult.NoBluetoothAvailable || rangingResult.HasError))
            {
                // No location matches were found and the beacon scan could not run or failed, so
                // the Bluetooth message is chosen over a plain not-found message.
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.EventsNotFoundBluetoothNotEnabled(),
                    true);
            }
            else if (rangingResult.NoEventsFound && locationResult.NoLocationAvailable)
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.LocationNotFound(), true);
        }

        /// <summary>
        /// Entry point of FindEventsCommand. When location is already granted, it starts the
        /// search. On iOS, a Denied status marks access as disabled and shows the
        /// LocationAccessRequired error. Any other status shows an explanatory popup, whose
        /// returned Alert leads ReverseInit to RequestLocationPermission.
        /// </summary>
        private async Task ValidateLocationPermission()
        {
            // Reset on each attempt, so a permission granted later in Settings is not masked by an
            // earlier denial.
            LocationAccessDisabled = false;

            var status = await _permissionsService.CheckLocationPermission();
            if (status is PermissionStatus.Granted)
            {
                await StartRanging();
            }
            else
            {
                if (DeviceInfo.Platform == DevicePlatform.iOS && status == PermissionStatus.Denied)
                {
                    LocationAccessDisabled = true;
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.LocationAccessRequired(), true);
                    return;
                }

                var popupModel = new Alert(AppConstants.LocationAccessTitle, AppConstants.LocationAccessMessage);
                // Passing this lets the popup hand its Alert back through ReverseInit, which then
                // requests permission or repeats the alert.
                await CoreMethods.PushPopupPageModel<LocationPermissionPageModel>(this, popupModel, true);
            }
        }

        /// <summary>
        /// Asks for location access. Any status other than Granted ends with an error popup, and
        /// Granted goes straight to StartRanging.
        /// </summary>
        private async Task RequestLocationPermission()
        {
            var status = await _permissionsService.CheckAndRequestLocationPermission();
            if (status != PermissionStatus.Granted)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.LocationAccessRequired(), true);
                return;
            }

            await StartRanging();
        }

        /// <summary>
        /// Requires internet and shows a loading HUD. When beacon access is available, it scans for
        /// four seconds and combines the result with a location search. Otherwise it runs the
        /// location search alone with a NoBluetooth ranging result. The method returns as soon as
        /// the subscription is set up; the scan's error or completion callback hides the HUD and
        /// shows the results.
        /// </summary>
        private async Task StartRanging()
        {
            if (Microsoft.Maui.Networking.Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet(), true);
                return;
            }

            // A failure to show the loading HUD is swallowed, so the search still runs.
            try
            {
                UserDialogs.Instance.ShowLoading("Searching for events...");
            }
            catch (Exception)
            {
            }

            var beaconAccess = await _beaconManager.RequestAccess();
            if (beaconAccess == AccessState.Available)
            {
                // Collects every ranging event during the scan window, so the same beacon can
                // appear in it many times.
                var beaconList = new List<Beacon>();

                // Synchronize locks on beaconList, so adds from the ranging stream are serialized.
                // TakeUntil completes the stream four seconds after subscribing, which runs the
                // completion callback.
                _scanner = _beaconManager
                    .WhenBeaconRanged(new BeaconRegion("school", AppConstants.BeaconUuid))
                    .Synchronize(beaconList)
                    .TakeUntil(Observable.Timer(TimeSpan.FromSeconds(4)))
                    .Subscribe(x => { beaconList.Add(x); }, ex =>
                    {
                        // Follow-up work is marshalled to the main thread, where the HUD, popups
                        // and ItemList are updated.
                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            // Clearing _scanner marks that no scan is running, which
                            // ViewIsDisappearing checks before hiding the HUD.
                            _scanner?.Dispose();
                            _scanner = null;

                            // A ranging error still lets the location search run. The error is
                            // passed on so ShowFindEventsResult can choose the Bluetooth message.
                            var rangingResult = new BeaconRangingResult(BeaconRangingResultTypes.Error, ex.Message);

                            var locationResult = await GetLocationItems();

                            UserDialogs.Instance.HideHud();

                            await ShowFindEventsResult(locationResult, rangingResult);
                        });
                    }, () =>
                    {
                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            _scanner?.Dispose();
                            _scanner = null;

                            // The location search starts only after the scan has finished, so the
                            // two sources are searched one after the other.
                            var locationResult = await GetLocationItems();

                            // Defaults to NoEventsFound and is replaced only when at least one
                            // beacon was seen.
                            var rangingResult = new BeaconRangingResult(BeaconRangingResultTypes.NoEventsFound);

                            // Display beacon results if events in range
                            if (beaconList.IsNotNullOrEmpty())
                            {
                                // Major is used as the beacon number. Distinct collapses repeated
                                // sightings, so Majors 12, 12 and 30 become 12 and 30, and each
                                // beacon is looked up once.
                                var beaconsFound = beaconList.Select(x => x.Major).Distinct();
                                rangingResult = await GetBeaconCheckInItems(beaconsFound);
                            }

                            UserDialogs.Instance.HideHud();

                            await ShowFindEventsResult(locationResult, rangingResult);
                        });
                    });
                // Returning here means the location-only path below runs only when beacon access
                // is not available.
                return;
            }

            // Bluetooth is unavailable, so the search uses location only and reports NoBluetooth
            // so that the matching message is picked.
            var locationResult = await GetLocationItems();

            UserDialogs.Instance.HideHud();

            await ShowFindEventsResult(locationResult, new BeaconRangingResult(BeaconRangingResultTypes.NoBluetooth));
        }

        /// <summary>
        /// For each beacon number, fetches the remote item and the cached items for its code.
        /// Matching cached items are kept or refreshed, and a new cached item is added when none
        /// was kept. Kept items move to the top of ItemList and new ones are inserted there.
        /// Returns HasEvents if anything was kept or added, and NoEventsFound otherwise, including
        /// when every remote lookup fails.
        /// </summary>
        private async Task<BeaconRangingResult> GetBeaconCheckInItems(IEnumerable<ushort> beaconsFound)
        {
            CurrentPage.IsBusy = true;

            var newItems = new List<AvailableCheckInView>();
            var updatedItems = new List<AvailableCheckInView>();
            foreach (var beaconNumber in beaconsFound) // ranging event might trigger multiple times before timeout
            {
                var hasExisting = false;
                // A failed remote lookup skips this beacon without any message.
                var remoteResult = await _checkInService.GetRemoteCheckInBeaconItem(beaconNumber);
                if (remoteResult.IsSuccessful)
                {
                    var availableCheckIns = await _checkInService.GetAvailableCheckInsView(remoteResult.Item.Code);
                    foreach (var item in availableCheckIns)
                    {
                        // if item has been checked out, do not add
                        if (item.IsClosed)
                            continue;

                        // Because && binds tighter than ||, this reads: can check in, or unlimited
                        // check-ins are not allowed, or check-out is allowed and the item has not
                        // checked out. Such items are kept as they are, with no write to the
                        // cache.
                        if (item.CanCheckIn || !remoteResult.Item.AllowUnlimitedCheckIns || remoteResult.Item.CanCheckOut && item.HasNotCheckedOut)
                        {
                            updatedItems.Add(item);
                            hasExisting = true;
                        }
                        else if (item.IsNotCheckedIn)
                        {
                            // check out button might need to be shown
                            item.BeaconNumber = beaconNumber;
                            // Copies the latest remote details onto the cached item and stamps
                            // UpdatedDate, so it sorts first on the next LoadData.
                            item.Name = remoteResult.Item.Name;
                            item.Description = remoteResult.Item.Description;
                            item.PointValue = remoteResult.Item.PointValue;
                            item.GrayPointValue = remoteResult.Item.GrayPointValue;
                            item.UpdatedDate = DateTime.Now;

                            // Persists the same changes and records the beacon number through
                            // which the item was seen.
                            await _checkInService.UpdateAvailableCheckIn(item.Id, beaconNumber, remoteResult.Item);
                            updatedItems.Add(item);
                            hasExisting = true;
                        }
                    }

                    // Nothing cached was kept for this code, so a new available check-in is stored
                    // with the Beacon method.
                    if (!hasExisting)
                    {
                        var itemId = await _checkInService.AddAvailableCheckIn(CheckInMethods.Beacon, beaconNumber, remoteResult.Item);
                        // Only a positive id is read back and shown. Otherwise nothing is added
                        // for this beacon.
                        if (itemId > 0)
                        {
                            var dbItem = await _checkInService.GetAvailableCheckInView(itemId);
                            newItems.Add(dbItem);
                        }
                    }
                }
            }

            CurrentPage.IsBusy = false;

            // ItemList is changed only when something was found, so an empty result leaves the
            // display as it was.
            if (newItems.Any() || updatedItems.Any())
            {
                foreach (var item in updatedItems)
                    UpdateItemList(item);

                foreach (var item in newItems)
                    ItemList.Insert(0, item);

                return new BeaconRangingResult(BeaconRangingResultTypes.HasEvents);
            }

            return new BeaconRangingResult(BeaconRangingResultTypes.NoEventsFound);
        }

        /// <summary>
        /// Gets the current position and fetches all remote location-based items. Items whose
        /// radius contains the position go through the same keep, refresh or add rules as
        /// GetBeaconCheckInItems, with 0 as the beacon number. Returns NoLocationAvailable when no
        /// position is obtained, HasEvents when anything was kept or added, and NoEventsFound
        /// otherwise, including when the remote call fails or returns no items.
        /// </summary>
        private async Task<FindLocationItemsResult> GetLocationItems()
        {
            // Replaces the shared token source, so ViewIsDisappearing can cancel this position
            // request.
            cts = new CancellationTokenSource();
            var currentLocation = await _checkInService.GetCurrentLocation(cts);

            if (currentLocation.IsNull())
                return new FindLocationItemsResult(FindLocationResultTypes.NoLocationAvailable);

            // The busy flag covers only the remote call; the position lookup above runs without
            // it.
            CurrentPage.IsBusy = true;

            var remoteResult = await _checkInService.GetRemoteCheckInLocationItems();

            CurrentPage.IsBusy = false;

            if (remoteResult.IsSuccessful && remoteResult.HasItems)
            {
                var newItems = new List<AvailableCheckInView>();
                var updatedItems = new List<AvailableCheckInView>();

                foreach (var checkInItem in remoteResult.Items)
                {
                    // Items whose radius does not contain the current position are ignored
                    // entirely, even if a cached copy exists.
                    if (_checkInService.AtLocation(currentLocation, checkInItem.LocationLatitude, checkInItem.LocationLongitude, checkInItem.LocationRadius))
                    {
                        var availableCheckIns = await _checkInService.GetAvailableCheckInsView(checkInItem.Code);
                        var hasExisting = false;
                        foreach (var item in availableCheckIns)
                        {
                            // if item has been checked out, do not add
                            if (item.IsClosed)
                                continue;

                            if (item.CanCheckIn || !checkInItem.AllowUnlimitedCheckIns || checkInItem.CanCheckOut && item.HasNotCheckedOut)
                            {
                                updatedItems.Add(item);
                                hasExisting = true;
                            }
                            else if (item.IsNotCheckedIn)
                            {
                                // check out button might need to be shown
                                item.Name = checkInItem.Name;
                                item.Description = checkInItem.Description;
                                item.PointValue = checkInItem.PointValue;
                                item.GrayPointValue = checkInItem.GrayPointValue;
                                item.UpdatedDate = DateTime.Now;

                                // Location updates pass 0 in the place where the beacon path
                                // passes the beacon number.
                                await _checkInService.UpdateAvailableCheckIn(item.Id, 0, checkInItem);

                                updatedItems.Add(item);
                                hasExisting = true;
                            }
                        }

                        if (!hasExisting)
                        {
                            // New entries are stored with the Location method and beacon number 0.
                            var itemId = await _checkInService.AddAvailableCheckIn(CheckInMethods.Location, 0, checkInItem);
                            if (itemId > 0)
                            {
                                var dbItem = await _checkInService.GetAvailableCheckInView(itemId);
                                newItems.Add(dbItem);
                            }
                        }
                    }
                }

                if (newItems.Any() || updatedItems.Any())
                {
                    foreach (var item in updatedItems)
                        UpdateItemList(item);

                    foreach (var item in newItems)
                        ItemList.Insert(0, item);

                    return new FindLocationItemsResult(FindLocationResultTypes.HasEvents); // a 'fake' result for displaying purposes only
                }
            }

            return new FindLocationItemsResult(FindLocationResultTypes.NoEventsFound);
        }

        /// <summary>
        /// Handles code-based items that are already checked in. It re-fetches the item by its
        /// check-in code. It goes on to the check-out popup only if the code still matches,
        /// check-out is still allowed and the location check does not report NotAtLocation. A
        /// thrown fetch shows a general error, and the finally block clears the busy flag on every
        /// path.
        /// </summary>
        private async Task ValidateCodeCheckOut(AvailableCheckInView thisItem)
        {
            RemoteDataResult<CheckInItem> remoteResult;

            try
            {
                CurrentPage.IsBusy = true;
                remoteResult = await _checkInService.GetRemoteCheckInCodeItem(thisItem.CheckInCode, true);
            }
            catch (Exception)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.GeneralError(), true);
                return;
            }
            finally
            {
                CurrentPage.IsBusy = false;
            }

            // A failed fetch and a code mismatch both end with EventNotAvailable.
            if (remoteResult.IsSuccessful && thisItem.Code == remoteResult.Item.Code)
            {
                // Validate again in case item has already checked out
                if (!remoteResult.Item.CanCheckOut)
                {
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(this, ErrorMessages.AlreadyCheckedIn(), true);
                    return;
                }

                // Validate location before showing confirm checkOut popup
                var locationResult = await ValidateLocation(remoteResult.Item);
                // Only NotAtLocation blocks the check-out; NotRequired and any other result go on
                // to the confirm popup.
                if (locationResult == LocationResults.NotAtLocation)
                {
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.LocationNotConfirmedForCheckOut(), true);
                    return;
                }

                // Passing this routes the confirmed item back through ReverseInit, which performs
                // the check-out for its type.
                await CoreMethods.PushPopupPageModel<ConfirmCheckOutPageModel>(this, thisItem, true);
            }
            else
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.EventNotAvailable(), true);
        }

        /// <summary>
        /// Handles location-based items. It confirms the item's code still exists among the remote
        /// location items and checks that the device is within its radius. It then chooses the
        /// check-in or check-out confirm popup by status. If the code is gone or the fetch fails,
        /// it shows EventNotAvailable and closes the item only when it was never checked in.
        /// </summary>
        private async Task ValidateLocation(AvailableCheckInView thisItem)
        {
            CurrentPage.IsBusy = true;

            var remoteResult = await _checkInService.GetRemoteCheckInLocationItems(true);

            CurrentPage.IsBusy = false;

            // make sure event still exists
            if (remoteResult.IsSuccessful && remoteResult.HasItems)
            {
                // Matched by Code. A code missing from the remote list falls through to the
                // not-available path below.
                var existingItem = remoteResult.Items.FirstOrDefault(x => x.Code == thisItem.Code);
                if (existingItem.IsNotNull())
                {
                    cts = new CancellationTokenSource();
                    var locationResult = await _checkInService.ValidateCurrentLocation(existingItem.LocationLatitude, existingItem.LocationLongitude, existingItem.LocationRadius, cts);

                    if (locationResult == LocationResults.NotAtLocation)
                    {
                        // The message depends on whether the user was checking in or checking out.
                        if (thisItem.IsNotCheckedIn)
                            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.LocationNoLongerConfirmed(),
                                true);
                        else
                            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.LocationNotConfirmedForCheckOut(), true);
                        return;
                    }

                    // Confirm we are still valid in case something changed on server
                    switch (thisItem.CheckInStatus)
                    {
                        // Statuses other than the three listed show no popup and simply return.
                        case CheckInStatus.NotCheckedIn:
                            await CoreMethods.PushPopupPageModel<ConfirmCheckInPageModel>(this, thisItem, true);
                            break;
                        case CheckInStatus.CheckedIn:
                        case CheckInStatus.AlreadyCheckedIn:
                            if (existingItem.CanCheckOut)
                            {
                                // Try to check out if already checked in
                                await CoreMethods.PushPopupPageModel<ConfirmCheckOutPageModel>(this, thisItem, true);
                            }
                            else
                            {
                                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AlreadyCheckedIn(),
                                    true);
                            }
                            break;
                    }

                    return;
                }
            }

            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.EventNotAvailable(), true);

            // Checked-in items stay listed, so a later check-out is still possible from the page.
            if (thisItem.IsNotCheckedIn)
                await CloseItem(thisItem);
        }

        /// <summary>
        /// Returns the remote item for a beacon number only when it belongs to the same code as the
        /// tapped item. A failed lookup, or a beacon belonging to another item, gives null.
        /// </summary>
        private async Task<CheckInItem> ValidateBeacon(int number, AvailableCheckInView item)
        {
            CurrentPage.IsBusy = true;

            var remoteResult = await _checkInService.GetRemoteCheckInBeaconItem(number);

            CurrentPage.IsBusy = false;

            if (remoteResult.IsSuccessful && remoteResult.Item.Code == item.Code)
                return remoteResult.Item;

            return null;
        }

        /// <summary>
        /// Routes a tapped item. Offline-safe rejections come first, then the internet check, then
        /// an immediate confirm for items that can still check in. After that the item is validated
        /// by its method: code, location, or beacon as the fallback. The beacon path rescans for
        /// four seconds and confirms only if a nearby beacon maps to this item's code.
        /// </summary>
        private async Task ValidateItem(AvailableCheckInView thisItem)
        {
            // Handle already checked out codes first since those can be done by any method offline
            if (thisItem.HasCheckedOut)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AlreadyCheckedOut(), true);
                return;
            }

            // Handle already checked in codes since those can be done by any method offline
            if (thisItem.IsQrCodeCheckIn)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AlreadyCheckedInQrCode(), true);
                return;
            }

            if (Microsoft.Maui.Networking.Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet(), true);
                return;
            }

            // Items that can still check in go straight to the confirm popup, without a new
            // location or beacon check.
            if (thisItem.CanCheckIn)
            {
                await CoreMethods.PushPopupPageModel<ConfirmCheckInPageModel>(this, thisItem, true);
                return;
            }

            if (thisItem.IsCodeCheckIn)
            {
                await ValidateCodeCheckOut(thisItem);
                return;
            }

            if (thisItem.IsLocationCheckIn)
            {
                await ValidateLocation(thisItem);
                return;
            }

            // The item is neither code-based nor location-based, so it is treated as a beacon
            // item.
            var beaconAccess = await _beaconManager.RequestAccess();
            if (beaconAccess != AccessState.Available)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.BluetoothAndLocationAccessRequired(), true);
                return;
            }

            var beaconList = new List<Beacon>();
            UserDialogs.Instance.ShowLoading("Validating event...");

            // Same scan as in StartRanging: adds are serialized and the stream completes four
            // seconds after subscribing.
            _scanner = _beaconManager
                .WhenBeaconRanged(new BeaconRegion("school", AppConstants.BeaconUuid))
                .Synchronize(beaconList)
                .TakeUntil(Observable.Timer(TimeSpan.FromSeconds(4)))
                .Subscribe(x => { beaconList.Add(x); }, ex =>
                {
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        _scanner?.Dispose();
                        _scanner = null;

                        UserDialogs.Instance.HideHud();
                        // A ranging error ends validation with a general error and no retry.
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.GeneralErrorAlternate(), true);
                    });
                }, () =>
                {
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        _scanner?.Dispose();
                        _scanner = null;

                        // Handle when check out double taps to deal with opening and closing before results
                        if (beaconList.IsNullOrEmpty())
                        {
                            UserDialogs.Instance.HideHud();
                            // No beacon was seen. A NotCheckedIn item is closed with an alert, and
                            // a CheckedIn item gets EventNotAvailable. AlreadyCheckedIn falls
                            // through to the loop below, which finds nothing and ends with the
                            // same EventNotAvailable popup.
                            switch (thisItem.CheckInStatus)
                            {
                                case CheckInStatus.NotCheckedIn:
                                    await CloseItem(thisItem, true);
                                    return;
                                case CheckInStatus.CheckedIn: // this triggers if item was checked out between last presented and this call
                                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.EventNotAvailable(),
                                        true);
                                    return;
                            }
                        }

                        CheckInItem remoteItem = null;

                        // make sure not receiving duplicate call from reader
                        var beaconsFound = beaconList.Select(x => x.Major).Distinct();
                        // Stops at the first beacon whose remote item shares this item's code.
                        // Each check is a separate remote call, made in Distinct order.
                        foreach (var beacon in beaconsFound)
                        {
                            var existingItem = await ValidateBeacon(beacon, thisItem);
                            if (existingItem.IsNotNull())
                            {
                                remoteItem = existingItem;
                                break;
                            }
                        }

                        UserDialogs.Instance.HideHud();

                        // Confirm we are still valid in case something changed on server
                        if (remoteItem.IsNotNull() && beaconsFound.IsNotNull())
                        {
                            // The status decides the popup: confirm check-in, confirm check-out
                            // when the server still allows it, or AlreadyCheckedIn.
                            switch (thisItem.CheckInStatus)
                            {
                                case CheckInStatus.NotCheckedIn:
                                    await CoreMethods.PushPopupPageModel<ConfirmCheckInPageModel>(this, thisItem, true);
                                    break;
                                case CheckInStatus.CheckedIn:
                                case CheckInStatus.AlreadyCheckedIn:
                                    if (remoteItem.CanCheckOut)
                                    {
                                        // Try to check out if already checked in
                                        await CoreMethods.PushPopupPageModel<ConfirmCheckOutPageModel>(this, thisItem, true);
                                    }
                                    else
                                    {
                                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(
                                            ErrorMessages.AlreadyCheckedIn(), true);
                                    }

                                    break;
                            }
                        }
                        else
                            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.EventNotAvailable(), true);
                    });
                });
        }

        /// <summary>
        /// Shows a type-specific alert only when displayAlert is true; other item types show no
        /// alert. It then closes the item in the service and removes it from ItemList. When no
        /// listed item has the same Id, it returns before the service call.
        /// </summary>
        private async Task CloseItem(AvailableCheckInView item, bool displayAlert = false)
        {
            if (displayAlert)
            {
                switch (item.Type)
                {
                    case CheckInItemTypes.Event:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.EventNotAvailable(), true);
                        break;
                    case CheckInItemTypes.Intervention:
                    case CheckInItemTypes.FlexSession:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.ItemNotAvailable(), true);
                        break;
                }
            }

            // Looks up by Id rather than by reference, so a fresh instance of a listed item still
            // counts as present.
            var existingItem = ItemList.FirstOrDefault(x => x.Id == item.Id);
            if (existingItem.IsNull())
                return;

            await _checkInService.CloseAvailableCheckIn(item.Id);

            ItemList.Remove(item);
        }

        /// <summary>
        /// Moves an item to the top of the list. Any listed entry with the same Id is removed and
        /// the given instance is inserted at index 0, so the list keeps one entry per Id. With ids
        /// [3, 7, 9], updating 9 gives [9, 3, 7].
        /// </summary>
        private void UpdateItemList(AvailableCheckInView item)
        {
            var existingItem = ItemList.FirstOrDefault(x => x.Id == item.Id);
            if (existingItem.IsNotNull())
                ItemList.Remove(existingItem);

            ItemList.Insert(0, item);
        }

        /// <summary>
        /// Runs after the confirm popup returns the item. It requires internet, calls the event
        /// check-in and maps the result to a popup. For results that rule out checking in, it
        /// closes the cached item. It then reloads the list whatever the outcome. Without internet,
        /// it pops this popup with the NoInternet message and does not reload.
        /// </summary>
        private async Task EventCheckIn(AvailableCheckInView item)
        {
            if (Microsoft.Maui.Networking.Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await CoreMethods.PopPopupPageModel(this, ErrorMessages.NoInternet(), true);
                return;
            }

            CurrentPage.IsBusy = true;

            var result = await _checkInService.CheckInEventAttendee(item);

            CurrentPage.IsBusy = false;

            if (result == AttendeeResults.CheckedIn)
            {
                // On success with points, LastPointsCheck is set five minutes in the past; at
                // 12:00 UTC it becomes 11:55.
                if (item.HasPoints)
                    Settings.LastPointsCheck = DateTime.UtcNow.AddMinutes(-5);
            }
            else if (result == AttendeeResults.AlreadyCheckedIn)
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AlreadyCheckedIn(), true);
            else if (result == AttendeeResults.AlreadyCheckedOut)
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AlreadyCheckedOut(), true);
            else if (result == AttendeeResults.NotTicketed)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotTicketed(), true);
                // The close call is made only for items that have a stored Id.
                if (item.HasId)
                    await _checkInService.CloseAvailableCheckIn(item.Id);
            }
            else if (result == AttendeeResults.AtLimit)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AttendeeLimit(), true);
                if (item.HasId)
                    await _checkInService.CloseAvailableCheckIn(item.Id);
            }
            else if (result == AttendeeResults.NoPrivileges)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoPrivileges(), true);
                if (item.HasId)
                    await _checkInService.CloseAvailableCheckIn(item.Id);
            }
            else
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.CheckInError(), true);

            // Reloading also drops any item closed above and re-sorts by UpdatedDate.
            await LoadData();
        }

        /// <summary>
        /// Same flow as EventCheckIn for interventions. NotSignedUp and NotEligible take the place
        /// of NotTicketed and NoPrivileges.
        /// </summary>
        private async Task InterventionCheckIn(AvailableCheckInView item)
        {
            if (Microsoft.Maui.Networking.Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await CoreMethods.PopPopupPageModel(this, ErrorMessages.NoInternet(), true);
                return;
            }

            CurrentPage.IsBusy = true;

            var result = await _checkInService.CheckInInterventionAttendee(item);

            CurrentPage.IsBusy = false;

            if (result == AttendeeResults.CheckedIn)
            {
                if (item.HasPoints)
                    Settings.LastPointsCheck = DateTime.UtcNow.AddMinutes(-5);
            }
            else if (result == AttendeeResults.AlreadyCheckedIn)
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AlreadyCheckedIn(), true);
            else if (result == AttendeeResults.AlreadyCheckedOut)
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AlreadyCheckedOut(), true);
            else if (result == AttendeeResults.NotSignedUp)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotSignedUp(), true);
                if (item.HasId)
                    await _checkInService.CloseAvailableCheckIn(item.Id);
            }
            else if (result == AttendeeResults.NotEligible)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotEligible(), true);
                if (item.HasId)
                    await _checkInService.CloseAvailableCheckIn(item.Id);
            }
            else if (result == AttendeeResults.AtLimit)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AttendeeLimit(), true);
                if (item.HasId)
                    await _checkInService.CloseAvailableCheckIn(item.Id);
            }
            else
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.CheckInError(), true);

            await LoadData();
        }

        /// <summary>
        /// Same flow for flex sessions, with Restricted added. Success has no points update, and
        /// the last branch shows CheckInError for any other result that is not CheckedIn.
        /// </summary>
        private async Task FlexSessionCheckIn(AvailableCheckInView item)
        {
            if (Microsoft.Maui.Networking.Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await CoreMethods.PopPopupPageModel(this, ErrorMessages.NoInternet(), true);
                return;
            }

            CurrentPage.IsBusy = true;

            var result = await _checkInService.CheckInFlexSessionAttendee(item);

            CurrentPage.IsBusy = false;

            if (result == AttendeeResults.AlreadyCheckedIn)
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AlreadyCheckedIn(), true);
            else if (result == AttendeeResults.AlreadyCheckedOut)
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AlreadyCheckedOut(), true);
            else if (result == AttendeeResults.NotSignedUp)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotSignedUp(), true);
                if (item.HasId)
                    await _checkInService.CloseAvailableCheckIn(item.Id);
            }
            else if (result == AttendeeResults.NotEligible)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotEligible(), true);
                if (item.HasId)
                    await _checkInService.CloseAvailableCheckIn(item.Id);
            }
            else if (result == AttendeeResults.AtLimit)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AttendeeLimit(), true);
                if (item.HasId)
                    await _checkInService.CloseAvailableCheckIn(item.Id);
            }
            else if (result == AttendeeResults.Restricted)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Restricted(), true);
                if (item.HasId)
                    await _checkInService.CloseAvailableCheckIn(item.Id);
            }
            else if (result != AttendeeResults.CheckedIn)
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.CheckInError(), true);

            await LoadData();
        }

        /// <summary>
        /// Checks out by Id after the confirm popup. Any result other than CheckedOut shows
        /// AlreadyCheckedOut or a general check-out error. The list is reloaded in every case
        /// except no internet.
        /// </summary>
        private async Task EventCheckOut(AvailableCheckInView item)
        {
            if (Microsoft.Maui.Networking.Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await CoreMethods.PopPopupPageModel(this, ErrorMessages.NoInternet(), true);
                return;
            }

            CurrentPage.IsBusy = true;

            var result = await _checkInService.CheckOutEventAttendee(item.Id);

            CurrentPage.IsBusy = false;

            if (result != AttendeeResults.CheckedOut)
            {
                if (result == AttendeeResults.AlreadyCheckedOut)
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AlreadyCheckedOut(), true);
                else
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.CheckOutError(), true);
            }

            await LoadData();
        }

        /// <summary>
        /// Same as EventCheckOut, using the intervention check-out call.
        /// </summary>
        private async Task InterventionCheckOut(AvailableCheckInView item)
        {
            if (Microsoft.Maui.Networking.Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await CoreMethods.PopPopupPageModel(this, ErrorMessages.NoInternet(), true);
                return;
            }

            CurrentPage.IsBusy = true;

            var result = await _checkInService.CheckOutInterventionAttendee(item.Id);

            CurrentPage.IsBusy = false;

            if (result != AttendeeResults.CheckedOut)
            {
                if (result == AttendeeResults.AlreadyCheckedOut)
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AlreadyCheckedOut(), true);
                else
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.CheckOutError(), true);
            }

            await LoadData();
        }

        /// <summary>
        /// Same as EventCheckOut, using the flex session check-out call.
        /// </summary>
        private async Task FlexSessionCheckOut(AvailableCheckInView item)
        {
            if (Microsoft.Maui.Networking.Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await CoreMethods.PopPopupPageModel(this, ErrorMessages.NoInternet(), true);
                return;
            }

            CurrentPage.IsBusy = true;

            var result = await _checkInService.CheckOutFlexSessionAttendee(item.Id);

            CurrentPage.IsBusy = false;

            if (result != AttendeeResults.CheckedOut)
            {
                if (result == AttendeeResults.AlreadyCheckedOut)
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AlreadyCheckedOut(), true);
                else
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.CheckOutError(), true);
            }

            await LoadData();
        }

        #region Observable Props

        /// <summary>
        /// Backing field of LocationAccessDisabled.
        /// </summary>
        private bool locationAccessDisabled;
        /// <summary>
        /// Cleared while FindEventsCommand runs, and set again on each tab appearance.
        /// </summary>
        private bool findEventsAllowed;
        public bool FindEventsAllowed
        {
            get => findEventsAllowed;
            set
            {
                if (findEventsAllowed == value)
                    return;
                findEventsAllowed = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Bound pull-to-refresh state, true only while RefreshCommand's LoadData runs.
        /// </summary>
        private bool isRefreshing;
        public bool IsRefreshing
        {
            get => isRefreshing;
            set
            {
                if (isRefreshing == value)
                    return;
                isRefreshing = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Replaced whole by DisplayItems and edited in place by Insert and Remove elsewhere.
        /// </summary>
        private ObservableCollection<AvailableCheckInView> itemList;
        public ObservableCollection<AvailableCheckInView> ItemList
        {
            get => itemList;
            set
            {
                if (Equals(itemList, value))
                    return;
                itemList = value;
                NotifyPropertyChanged();
            }
        }

        private AvailableCheckInView _selectedItem;
        /// <summary>
        /// Works as a tap trigger rather than a held selection. A non-null value is stored, reset
        /// to null with a second notification so the bound selection clears, and then passed to
        /// ItemSelected. Because it is back to null, tapping the same item again goes through.
        /// </summary>
        public AvailableCheckInView SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (Equals(_selectedItem, value))
                    return;
                _selectedItem = value;
                NotifyPropertyChanged();

                if (value.IsNotNull())
                {
                    _selectedItem = null;
                    NotifyPropertyChanged();

                    ItemSelected.Execute(value);
                }
            }
        }

        #endregion

        #region Commands

        private ICommand checkInHistoryCommand;
        public ICommand CheckInHistoryCommand
        {
            get => checkInHistoryCommand;
            protected set
            {
                if (Equals(checkInHistoryCommand, value))
                    return;
                checkInHistoryCommand = value;
                NotifyPropertyChanged();
            }
        }

        private ICommand helpCommand;
        public ICommand HelpCommand
        {
            get => helpCommand;
            protected set
            {
                if (Equals(helpCommand, value))
                    return;
                helpCommand = value;
                NotifyPropertyChanged();
            }
        }

        private ICommand refreshCommand;
        public ICommand RefreshCommand
        {
            get => refreshCommand;
            set
            {
                if (Equals(refreshCommand, value))
                    return;
                refreshCommand = value;
                NotifyPropertyChanged();
            }
        }

        private ICommand findEventsCommand;
        public ICommand FindEventsCommand
        {
            get => findEventsCommand;
            set
            {
                if (Equals(findEventsCommand, value))
                    return;
                findEventsCommand = value;
                NotifyPropertyChanged();
            }
        }

        private ICommand checkInCodeCommand;
        public ICommand CheckInCodeCommand
        {
            get => checkInCodeCommand;
            set
            {
                if (Equals(checkInCodeCommand, value))
                    return;
                checkInCodeCommand = value;
                NotifyPropertyChanged();
            }
        }

        private ICommand scanCommand;
        public ICommand ScanCommand
        {
            get => scanCommand;
            set
            {
                if (Equals(scanCommand, value))
                    return;
                scanCommand = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Runs ValidateItem for the tapped item. The constructor sets it and SelectedItem fires
        /// it.
        /// </summary>
        private ICommand itemSelected;
        public ICommand ItemSelected
        {
            get => itemSelected;
            protected set
            {
                if (Equals(itemSelected, value))
                    return;
                itemSelected = value;
                NotifyPropertyChanged();
            }
        }

        private ICommand closeItemCommand;
        public ICommand CloseItemCommand
        {
            get => closeItemCommand;
            protected set
            {
                if (Equals(closeItemCommand, value))
                    return;
                closeItemCommand = value;
                NotifyPropertyChanged();
            }
        }

        #endregion

        /// <summary>
        /// Wires each command to its flow. No data is loaded here; LoadData runs on each tab
        /// appearance.
        /// </summary>
        public CheckInPageModel(
            IPermissionsService permissionsService,
            IBeaconRangingManager beaconManager,
            ICheckInService checkInService,
            ILoggingService loggingService)
        {
            _permissionsService = permissionsService;
            _beaconManager = beaconManager;
            _checkInService = checkInService;
            _loggingService = loggingService;

            CheckInHistoryCommand = new Command(() => { CoreMethods.PushPageModel<CheckInHistoryPageModel>(true); });

            HelpCommand = new Command(() => { CoreMethods.PushPageModel<CheckInHelpPageModel>(null, true); });

            RefreshCommand = new Command(async () =>
            {
                IsRefreshing = true;

                await LoadData();

                IsRefreshing = false;
            });

            // Disables find while permission is checked and the search is started. StartRanging
            // returns once the beacon subscription exists, so the flag is restored before the
            // scan's four seconds are up.
            FindEventsCommand = new Command(async () =>
            {
                FindEventsAllowed = false;

                await ValidateLocationPermission();
                FindEventsAllowed = true;
            });

            CheckInCodeCommand = new Command(() =>
            {
                CoreMethods.PushPageModel<CheckInCodePageModel>(true);
            });

            // Opens the scanner only when the camera status is Granted. For any other status, only
            // an iOS Denied status shows an error; other cases do nothing.
            ScanCommand = new Command(async () =>
            {
                var status = await _permissionsService.CheckCameraPermission();
                if (status == PermissionStatus.Granted)
                    CoreMethods.PushPageModel<CheckInScanPageModel>(true);
                else
                {
                    if (DeviceInfo.Platform == DevicePlatform.iOS && status == PermissionStatus.Denied)
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.CameraAccessRequired(), true);
                }
            });

            ItemSelected = new Command<AvailableCheckInView>(async item =>
            {
                await ValidateItem(item);
            });

            // Closes without an alert.
            CloseItemCommand = new Command<AvailableCheckInView>(async item => { await CloseItem(item); });
        }

        /// <summary>
        /// Overrides a void hook, so it is async void, and the base call runs only after LoadData
        /// completes.
        /// </summary>
        public override async void ViewTabIsAppearing()
        {
            // Need to evaluate every time this page appears. Can be turned on or off when app is in background
            FindEventsAllowed = true;

            // Refresh every time this page appears
            await LoadData();

            base.ViewTabIsAppearing();
        }

        /// <summary>
        /// Stops any beacon scan so its callbacks stop, and hides the HUD only if a scan was
        /// running. It also cancels the latest location lookup if that lookup is not already
        /// cancelled.
        /// </summary>
        public override void ViewIsDisappearing()
        {
            if (_scanner != null)
            {
                UserDialogs.Instance.HideHud();
            }
            _scanner?.Dispose();
            _scanner = null;

            // cts is null until the first location lookup, hence the null check.
            if (cts.IsNotNull() && !cts.IsCancellationRequested)
                cts.Cancel();

            base.ViewIsDisappearing();
        }

        /// <summary>
        /// Receives data from popups pushed with this page model. A returned AvailableCheckInView
        /// is checked in when its status is NotCheckedIn, and checked out when it is CheckedIn or
        /// AlreadyCheckedIn, using the call for its type. A returned Alert either repeats the alert
        /// when location access is disabled or requests permission. Unknown statuses, types or data
        /// are ignored.
        /// </summary>
        public override async void ReverseInit(object data)
        {
            // returning from a popup page doesn't trigger didAppear/viewTabIsAppearing so this is needed
            if (data is AvailableCheckInView item)
            {
                switch (item.CheckInStatus)
                {
                    case CheckInStatus.NotCheckedIn:
                        switch (item.Type)
                        {
                            case CheckInItemTypes.Event:
                                await EventCheckIn(item);
                                break;
                            case CheckInItemTypes.Intervention:
                                await InterventionCheckIn(item);
                                break;
                            case CheckInItemTypes.FlexSession:
                                await FlexSessionCheckIn(item);
                                break;
                        }
                        break;
                    case CheckInStatus.CheckedIn:
                    case CheckInStatus.AlreadyCheckedIn:
                        switch (item.Type)
                        {
                            case CheckInItemTypes.Event:
                                await EventCheckOut(item);
                                break;
                            case CheckInItemTypes.Intervention:
                                await InterventionCheckOut(item);
                                break;
                            case CheckInItemTypes.FlexSession:
                                await FlexSessionCheckOut(item);
                                break;
                        }
                        break;
                }
            }

            // Can't show two popups back to back currently due to issues with BackgroundOut in transtions so need to add this support
            if (data is Alert popupModel)
            {
                // LocationAccessDisabled is true only after the iOS Denied path, in which case the
                // alert is shown again instead of prompting.
                if (LocationAccessDisabled)
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(this, popupModel, true);
                else
                    await RequestLocationPermission();
            }
        }
    }
}
