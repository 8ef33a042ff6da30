/*
 * Drives a QR scanning page that turns a scanned code into a check-in or check-out popup. When
 * ScanResultCommand runs, it stops scanning, checks the network and hands the code to
 * GetCheckInItem. That method reads the locally known check-ins for the code, fetches the remote
 * item, validates the device location when the item asks for it, and then pushes one of several
 * alert or confirmation popups. Data returned from those popups arrives in ReverseInit, which
 * either shows an alert or closes this page. The cts field is shared by ValidateLocation and
 * ViewIsDisappearing, so leaving the page cancels a pending location check.
 */
using System.Windows.Input;
using CommunityToolkit.Maui.Converters;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Models.Api;
using MellaLio.Mobile.Models.Enums;
using MellaLio.Mobile.Services;

namespace MellaLio.Mobile
{
	/// <summary>
	/// Modal page that scans QR codes to view check ins.
	/// </summary>
	public class CheckInScanPageModel : BasePageModel
    {
		#region Declaration 

		private readonly IPermissionsService _permissionsService;
        private readonly IRegistrationService _registrationService;
        private readonly ICheckInService _checkInService;
        private readonly ILoggingService _loggingService;

        /// <summary>
        /// Replaced with a new source for each location validation; ViewIsDisappearing cancels
        /// whichever one is current.
        /// </summary>
        CancellationTokenSource cts;

        #endregion Declaration

        #region Bindable Properties 

        /// <summary>
        /// Cleared when a scan result is handled; none of the code here sets it back to true.
        /// </summary>
        bool isScanning;
        public bool IsScanning
        {
            get { return isScanning; }
            set
            {
				if (isScanning == value)
					return;

				isScanning = value;
                NotifyPropertyChanged();
            }
        }

        string _scanResult;
        public string ScanResult
        {
            get { return _scanResult; }
            set
            {
				// Ordinal comparison, so the same code scanned twice in a row raises no change
				// notice.
				if (string.Equals(_scanResult, value, StringComparison.Ordinal))
					return;

				_scanResult = value;
                NotifyPropertyChanged();
            }
        }

        ICommand scanResultCommand;
        public ICommand ScanResultCommand
        {
            get { return scanResultCommand; }
            protected set
            {
				if (Equals(scanResultCommand, value))
					return;

				scanResultCommand = value;
                NotifyPropertyChanged();
            }
        }

		#endregion Bindable Properties

		#region Constructors

		/// <summary>
		/// Initializes a new instance of type <see cref="CheckInScanPageModel"/>.
		/// </summary>
		public CheckInScanPageModel(
            IPermissionsService permissionsService,
            IRegistrationService registrationService,
            ICheckInService checkInService,
            ILoggingService loggingService)
        {
            _permissionsService = permissionsService;
            _registrationService = registrationService;
            _checkInService = checkInService;
            _loggingService = loggingService;

			ScanResultCommand = new Command(async () =>
			{
				// IsBusy keeps the command from re-entering when the scanner fires again before
				// the previous code has been handled.
				if (IsBusy)
					return;

				IsScanning = false;
                IsBusy = true;

				// The remote lookup needs the network, so without internet an alert is shown
				// before any lookup is attempted.
				if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(this, ErrorMessages.NoInternet());
                    return;
                }

                // A null or empty result shows a general error instead of a lookup.
                if (!string.IsNullOrEmpty(ScanResult))
                    await GetCheckInItem(ScanResult);
                else
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(this, ErrorMessages.GeneralError());

                // GetCheckInItem returns once it has queued its main-thread work, so this line
                // runs before the remote lookup and its popups have finished.
                IsBusy = false;
            });
        }

        #endregion Constructors

        #region Page Methods

        /// <summary>
        /// Cancel any pending location check.
        /// </summary>
        public override void ViewIsDisappearing()
        {
            // Cancels only when a validation was started and has not already been cancelled; the
            // base handling runs afterwards.
            if (cts != null && !cts.IsCancellationRequested)
                cts.Cancel();
            
            base.ViewIsDisappearing();
        }

        /// <summary>
        /// Handle data returned from a popped page.
        /// </summary>
        public override async void ReverseInit(object data)
        {
            // Matches on the runtime type: an Alert from a popup is shown as an error popup, an
            // AvailableCheckInView closes this page and passes that view back, and anything else,
            // null included, closes the page with this model as the returned data.
            switch (data)
            {
                case Alert alert:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(this, alert);
                    break;
                case AvailableCheckInView availableCheckInView:
                    CoreMethods.PopPageModel(availableCheckInView, false, true);
                    break;
                default:
                    CoreMethods.PopPageModel(this, false, true);
                    break;
            }
        }

        #endregion Page Methods

        #region Methods

        /// <summary>
        /// When the item does not require location, returns NotRequired without asking for
        /// permission; otherwise permission must be Granted, or NoAccess is returned.
        /// </summary>
        async Task<LocationResults> ValidateLocation(CheckInItem checkInItem)
        {
            if (checkInItem.ConfirmLocation)
            {
                if (await _permissionsService.CheckAndRequestLocationPermission() != PermissionStatus.Granted)
                    return LocationResults.NoAccess;

                // A fresh source is stored in the field before the check starts, so a later
                // ViewIsDisappearing cancels this particular check.
                cts = new CancellationTokenSource();
                return await _checkInService.ValidateCurrentLocation(
                    checkInItem.LocationLatitude,
                    checkInItem.LocationLongitude,
                    checkInItem.LocationRadius,
                    cts,
                    false);
            }
            else
            {
                return LocationResults.NotRequired;
            }
        }

        async Task AddAvailableItem(CheckInItem checkInItem)
        {
            // Builds a new, open QR-code entry from the remote item, stamped with the device's
            // local time, and hands it to the confirmation popup.
            var availableItem = new AvailableCheckInView
            {
                Type = checkInItem.Type,
                Method = CheckInMethods.QrCode,
                Code = checkInItem.Code,
                Name = checkInItem.Name,
                Description = checkInItem.Description,
                PointValue = checkInItem.PointValue,
                GrayPointValue = checkInItem.GrayPointValue,
                IsClosed = false,
                CreatedDate = DateTime.Now
            };

            await CoreMethods.PushPopupPageModel<ConfirmCheckInPageModel>(this, availableItem);
        }

        async Task GetCheckInItem(string code)
        {
            // Local entries for this code; LastOrDefault picks the last one, in the returned
            // order, that was made by QR code and is still open, or null if none match.
            var availableItems = await _checkInService.GetAvailableCheckInsView(code);
            var availableItem = availableItems.LastOrDefault(x => x.IsQrCodeCheckIn && !x.IsClosed);

            // The remote lookup and every popup run inside this main-thread callback, which the
            // caller does not await.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                RemoteDataResult<CheckInItem> remoteResult;
                
                // An exception shows a general error and ends the callback; the finally clears the
                // page busy flag in both cases.
                try
                {
                    CurrentPage.IsBusy = true;
                    remoteResult = await _checkInService.GetRemoteCheckInQrCodeItem(code, true);
                }
                catch (Exception)
                {
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(this, ErrorMessages.GeneralError());
                    return;
                }
                finally
                {
                    CurrentPage.IsBusy = false;
                }

                if (remoteResult.IsNotSuccessful)
                {
                    switch (remoteResult.Response)
                    {
                        case RemoteDataResultTypes.Unauthorized:
                            // An unauthorized response shows its alert and then resets the school
                            // registration.
                            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized());
                            await _registrationService.ResetSchoolRegistration(this);
                            break;
                        case RemoteDataResultTypes.AppUpdateRequired:
                            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(this, ErrorMessages.AppUpdateRequired());
                            break;
                        case RemoteDataResultTypes.NotFound:
                            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(this, ErrorMessages.QrCodeNotFound());
                            break;
                        default:
                            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(this, ErrorMessages.GeneralError());
                            break;
                    }

                    return;
                }

                // Location is checked only after the remote item is found, because that item
                // supplies the coordinates, the radius and whether confirmation is needed.
                var validLocation = await ValidateLocation(remoteResult.Item);
                if (validLocation == LocationResults.NoAccess)
                {
                    var alert = new Alert(AppConstants.LocationAccessTitle, AppConstants.QrCodeLocationAccessMessage);
                    await CoreMethods.PushPopupPageModel<NotificationAlertPageModel>(this, alert);

                    return;
                }
                else if (validLocation == LocationResults.NotAtLocation)
                {
                    // An open local entry that has not checked out gets the check-out wording;
                    // otherwise the check-in wording is used.
                    if (availableItem.IsNotNull() && availableItem.HasNotCheckedOut)
                    {
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(this, ErrorMessages.LocationNotConfirmedForCheckOut());
                    }
                    else
                    {
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(this, ErrorMessages.LocationNotConfirmed());
                    }

                    return;
                }

                // With a local entry, check-out is offered when the item allows it and the entry
                // has not checked out; otherwise, when unlimited check-ins are off, the scan is
                // refused. Example: CanCheckOut true and HasCheckedOut false opens
                // ConfirmCheckOut, while HasCheckedOut true with unlimited check-ins off shows
                // AlreadyCheckedOut.
                if (availableItem.IsNotNull())
                {
                    if (remoteResult.Item.CanCheckOut && !availableItem.HasCheckedOut)
                    {
                        await CoreMethods.PushPopupPageModel<ConfirmCheckOutPageModel>(this, availableItem);
                        return;
                    }
                    else if (!remoteResult.Item.AllowUnlimitedCheckIns)
                    {
                        if (availableItem.HasCheckedOut)
                        {
                            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(this, ErrorMessages.AlreadyCheckedOut());
                        }
                        else
                        {
                            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(this, ErrorMessages.AlreadyCheckedIn());
                        }

                        return;
                    }
                }

                // Reached when no local entry exists or the item allows unlimited check-ins, so a
                // new check-in is offered.
                await AddAvailableItem(remoteResult.Item);
            });
        }

        #endregion Methods
    }
}
