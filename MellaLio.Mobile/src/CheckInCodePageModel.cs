/*
 * Lets the user check in by typing a code. CheckInCommand first checks for internet, then runs
 * GetCheckInItem. That method reads stored code check-ins, fetches the remote item for the code,
 * turns failures into error popups and validates location when the item requires it. It then
 * offers check-out, reports a duplicate, or opens a confirmation popup for a new check-in. The cts
 * field is shared with ViewIsDisappearing so that leaving the page cancels a pending location
 * check.
 */
using System.Windows.Input;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Models.Api;
using MellaLio.Mobile.Models.Enums;
using MellaLio.Mobile.Services;

namespace MellaLio.Mobile;

public class CheckInCodePageModel : BasePageModel
{
    #region Services

    private readonly IPermissionsService _permissionsService;
    private readonly ICheckInService _checkInService;
    private readonly IRegistrationService _registrationService;
	private readonly ILoggingService _loggingService;

    #endregion

    public CheckInCodePageModel(IPermissionsService permissionsService, ICheckInService checkInService,
        IRegistrationService registrationService, ILoggingService loggingService)
    {
        _permissionsService = permissionsService;
        _checkInService = checkInService;
        _registrationService = registrationService;
        _loggingService = loggingService;

        CheckInCommand = new Command(async () =>
        {
            // An offline device gets an error popup and no lookup. A null or empty code is then
            // ignored without any message.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(this, ErrorMessages.NoInternet());
                return;
            }

            if (CheckInCode.IsNotNullOrEmpty())
            {
				await GetCheckInItem();
			}
        });
    }

    /// <summary>
    /// Returns NotRequired without touching permissions when the item does not ask for location. It
    /// returns NoAccess after showing its own alert, so the caller does not show another one.
    /// </summary>
    private async Task<LocationResults> ValidateLocation(CheckInItem checkInItem)
    {
        if (checkInItem.ConfirmLocation)
        {
            var hasLocationAccess = await _permissionsService.CheckAndRequestLocationPermission();
            if (hasLocationAccess != PermissionStatus.Granted)
            {
                var alert = new Alert(AppConstants.LocationAccessTitle, AppConstants.CheckInCodeLocationAccessMessage);
                await CoreMethods.PushPopupPageModel<NotificationAlertPageModel>(this, alert);
                return LocationResults.NoAccess;
            }

            // Each call creates a new source and replaces the field, so ViewIsDisappearing cancels
            // only the most recent location check.
            cts = new CancellationTokenSource();
            var finalResult =
                await _checkInService.ValidateCurrentLocation(checkInItem.LocationLatitude,
                    checkInItem.LocationLongitude, checkInItem.LocationRadius, cts);

            return finalResult;
		}

        return LocationResults.NotRequired;
	}
    #region Check In Methods

    private async Task AddAvailableItem(CheckInItem checkInItem)
    {
        // CheckInCode is the code the user typed, while Code is the item's code from the server.
        // CreatedDate is the local time of this attempt.
        var availableItem = new AvailableCheckInView
        {
            Type = checkInItem.Type,
            Method = CheckInMethods.Code,
            CheckInCode = CheckInCode,
            Code = checkInItem.Code,
            Name = checkInItem.Name,
            Description = checkInItem.Description,
            PointValue = checkInItem.PointValue,
            GrayPointValue = checkInItem.GrayPointValue,
            IsClosed = false, //If it was found then it's definitely still open
			CreatedDate = DateTime.Now
        };

        await CoreMethods.PushPopupPageModel<ConfirmCheckInPageModel>(this, availableItem);
    }

    #endregion

    #region Get Check In Item

    CancellationTokenSource cts;

    private async Task GetCheckInItem()
    {
		var checkIns = await _checkInService.GetCheckInCodeAvailableCheckInsView(CheckInCode);
		// Read before the remote call. This is the last open code check-in stored locally, or
		// null, and it is later compared with the fetched item to detect a repeat.
		var availableItem = checkIns.LastOrDefault(x => x.IsCodeCheckIn && !x.IsClosed);

		RemoteDataResult<CheckInItem> remoteResult;
		try
		{
			// The finally block clears the busy flag after success, after an exception, and after
			// the early return from the catch.
			CurrentPage.IsBusy = true;
			remoteResult = await _checkInService.GetRemoteCheckInCodeItem(CheckInCode, true);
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

		// Unauthorized also resets the school registration after its alert. Every other failure
		// only shows its matching message and stops.
		if (remoteResult.IsNotSuccessful)
		{
			switch (remoteResult.Response)
			{
				case RemoteDataResultTypes.Unauthorized:
					await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized());
					await _registrationService.ResetSchoolRegistration(this);
					break;
				case RemoteDataResultTypes.AppUpdateRequired:
					await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(this, ErrorMessages.AppUpdateRequired());
					break;
				case RemoteDataResultTypes.NotFound:
					await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(this, ErrorMessages.EventCodeNotFound());
					break;
				default:
					await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(this, ErrorMessages.GeneralError());
					break;
			}

			return;
		}

		// Any result other than NoAccess or NotAtLocation, including NotRequired, lets the
		// check-in continue.
		var locationResult = await ValidateLocation(remoteResult.Item);
        if (locationResult == LocationResults.NoAccess)
        {
            return;
        }
		if (locationResult == LocationResults.NotAtLocation)
		{
			await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(this, ErrorMessages.LocationNotConfirmed());
			return;
		}

		// Example: a stored open item and the remote item both have code A. If CanCheckOut is true
		// and the user has not checked out, the check-out popup opens. If CanCheckOut is false and
		// unlimited check-ins are off, the user is told they are already checked in. If unlimited
		// check-ins are on, a fresh check-in follows.
		if (availableItem.IsNotNull() && availableItem.Code == remoteResult.Item.Code)
        {
            if (remoteResult.Item.CanCheckOut && !availableItem.HasCheckedOut)
            {
                await CoreMethods.PushPopupPageModel<ConfirmCheckOutPageModel>(this, availableItem);
                return;
            }

            if (!remoteResult.Item.AllowUnlimitedCheckIns)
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

        await AddAvailableItem(remoteResult.Item);
    }

	#endregion

	#region Overridden Methods

	public override void ViewIsDisappearing()
    {
        // The property pattern also skips a null source, which is the case when no location check
        // has run.
        if (cts is {IsCancellationRequested: false})
        {
            cts.Cancel();
        }

        base.ViewIsDisappearing();
    }

    /// <summary>
    /// An Alert result is shown as an error popup and the page stays open. Any other result closes
    /// this page, passing a returned AvailableCheckInView or else this page model.
    /// </summary>
    public override async void ReverseInit(object data)
    {
        if (data is Alert alert)
        {
			await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(this, alert);
		}
        else if (data is AvailableCheckInView availableCheckInView)
        {
			CoreMethods.PopPageModel(availableCheckInView);
		}
        else
        {
			CoreMethods.PopPageModel(this);
		}
    }

	#endregion

	#region Properties

	public string CheckInCode { get; set; }


	public ICommand CheckInCommand { get; protected set; }

	#endregion
}
