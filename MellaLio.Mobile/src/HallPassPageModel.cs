/*
 * Shows a person's current hall pass: it loads the pass from a remote service, colors the page by
 * the pass state, and shows either a status word or a per-second timer. The timer counts down to
 * expiry or counts up since it. ViewIsAppearing runs InitializeDisplay, then LoadData. LoadData
 * stops both timers, hides the buttons, fetches the pass and hands it to DisplayPersonHallPass,
 * which picks colors, buttons and the timer to start. The commands open popups that receive this
 * page model, and ReverseInit routes values handed back to it: a PersonHallPassView with an id
 * goes to CloseHallPass, one without goes to AddHallPass, and each reloads on success.
 */
using System.Windows.Input;
using CommunityToolkit.Maui.Core.Extensions;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Models.Enums;
using MellaLio.Mobile.Services;

namespace MellaLio.Mobile;

/// <summary>
/// Relies on BasePageModel for CoreMethods, CurrentPage, NotifyPropertyChanged and SetProperty.
/// </summary>
public class HallPassPageModel : BasePageModel
{
	private readonly IPermissionsService _permissionsService;
	private readonly IRegistrationService _registrationService;
	private readonly IPersonService _personService;
	private readonly ILoggingService _loggingService;

	public HallPassPageModel(IPermissionsService permissionsService, IPersonService personService, IRegistrationService registrationService, ILoggingService loggingService)
	{
		_permissionsService = permissionsService;
		_personService = personService;
		_registrationService = registrationService;
		_loggingService = loggingService;

		CurrentDateTime = DateTime.Now;

		// The dispatcher timer holds only a weak reference, so it does not keep the page model
		// alive. Once the model is collected the callback returns false, which stops the
		// dispatcher timer.
		var weakModel = new WeakReference<HallPassPageModel>(this);
		Application.Current.Dispatcher.StartTimer(TimeSpan.FromSeconds(1), () =>
		{
			if (!weakModel.TryGetTarget(out var model)) return false;

			model.CurrentDateTime = DateTime.Now;

			return true;
		});

		// IsRefreshing brackets LoadData so the refresh indicator clears after the no-internet
		// path and the error paths, since LoadData handles its own failures.
		RefreshCommand = new Command(async () =>
		{
			IsRefreshing = true;

			await LoadData();

			IsRefreshing = false;
		});

		BackCommand = new Command(() =>
		{
			CoreMethods.PopPageModel();
		});

		AddPassCommand = new Command(async () =>
		{
			// The selection popup gets this page model, so the chosen pass comes back through
			// ReverseInit as a HallPassView.
			var availableHallPasses = await _personService.GetRemoteHallPassesForSelection();

			await PopupExtension.PushPopupPageModel<HallPassSelectionPageModel>(CoreMethods, this, availableHallPasses.Items);
		});

		ClosePassCommand = new Command(async () =>
		{
			// The current PersonHallPass goes to the confirm popup; ReverseInit treats a returned
			// PersonHallPassView that has an id as a close request.
			await PopupExtension.PushPopupPageModel<ConfirmHallPassClosePageModel>(CoreMethods, this, PersonHallPass);
		});

		ScanQrCodeCommand = new Command(async () =>
		{
			// Only Granted opens the scanner. Denied shows an alert only on iOS, and every other
			// status or platform does nothing.
			var scanPermission = await _permissionsService.CheckCameraPermission();
			if (scanPermission == PermissionStatus.Granted)
			{
				CoreMethods.PushPageModel<HallPassScanPageModel>();
			}
			else if (scanPermission == PermissionStatus.Denied && DeviceInfo.Platform == DevicePlatform.iOS)
			{
				await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.CameraAccessRequired());
			}
		});

		UpcomingPassesCommand = new Command(() =>
		{
			CoreMethods.PushPageModel<HallPassScheduledPageModel>();
		});
	}

	#region Fields

	/// <summary>
	/// Each timer and its computed span are read and written on the timer thread under that timer's
	/// own lock.
	/// </summary>
	private System.Timers.Timer countDownTimer;
	private TimeSpan remainTime;
	private System.Timers.Timer countUpTimer;
	private TimeSpan fromTime;

	private AppConfigurationView _configuration;
	private PersonView _person;
	private bool _hasPerson;
	private bool _dataLoading;
	/// <summary>
	/// Both colors start black; Init and DisplayPersonHallPass replace them before the pass is
	/// shown.
	/// </summary>
	private Color _backgroundColor = Colors.Black;
	private Color _textColor = Colors.Black;

	private int _hours;
	private int _minutes;
	private int _seconds;
	private string _statusDisplay;
	private bool _showStatus;
	private bool _isExpired;
	private DateTime _expirationDate;
	private bool _showTimer;
	private bool _isRefreshing;
	private bool _hasHallPass;
	private bool _showAddPassButton;
	private bool _showClosePassButton;
	private bool _showScanPassButton;
	private bool _showScheduledButton;
	/// <summary>
	/// Separate locks let the countdown and count-up timers stop independently without blocking
	/// each other.
	/// </summary>
	private readonly object countDownTimerLock = new();
	private readonly object countUpTimerLock = new();

	private PersonHallPassView _personHallPass;
	private DateTime _currentDateTime;

	#endregion

	#region Properties
	public AppConfigurationView Configuration
	{
		get => _configuration;
		set
		{
			if (Equals(_configuration, value)) return;
			_configuration = value;

			NotifyPropertyChanged(nameof(Configuration));
		}
	}

	public PersonView Person
	{
		get => _person;
		set
		{
			if (Equals(_person, value)) return;
			_person = value;

			NotifyPropertyChanged(nameof(Person));
		}
	}

	public bool HasPerson
	{
		get => _hasPerson;
		set
		{
			if (_hasPerson == value) return;
			_hasPerson = value;

			NotifyPropertyChanged(nameof(HasPerson));
		}
	}

	/// <summary>
	/// Private, but it still raises a change notification when its value changes.
	/// </summary>
	private bool IsDataLoading
	{
		get => _dataLoading;
		set
		{
			if (_dataLoading == value) return;
			_dataLoading = value;

			NotifyPropertyChanged(nameof(IsDataLoading));
		}
	}

	public Color TextColor
	{
		get => _textColor;
		set
		{
			// The Equals check comes before SetProperty, so an unchanged color returns without
			// calling it.
			if (Equals(_textColor, value)) return;

			SetProperty(ref _textColor, value);
		}
	}

	public Color BackgroundColor
	{
		get => _backgroundColor;
		set
		{
			if (Equals(_backgroundColor, value)) return;

			SetProperty(ref _backgroundColor, value);
		}
	}

	public int Hours
	{
		get => _hours;
		set
		{
			if (_hours == value) return;
			_hours = value;

			NotifyPropertyChanged(nameof(Hours));
		}
	}

	public int Minutes
	{
		get => _minutes;
		set
		{
			if (_minutes == value) return;
			_minutes = value;

			NotifyPropertyChanged(nameof(Minutes));
		}
	}

	public int Seconds
	{
		get => _seconds;
		set
		{
			if (_seconds == value) return;
			_seconds = value;

			NotifyPropertyChanged(nameof(Seconds));
		}
	}

	public string StatusDisplay
	{
		get => _statusDisplay;
		set
		{
			if (string.Equals(_statusDisplay, value, StringComparison.Ordinal)) return;
			_statusDisplay = value;

			NotifyPropertyChanged(nameof(StatusDisplay));
		}
	}

	public bool ShowStatus
	{
		get => _showStatus;
		set
		{
			if (_showStatus == value) return;
			_showStatus = value;

			NotifyPropertyChanged(nameof(ShowStatus));
		}
	}

	public bool IsExpired
	{
		get => _isExpired;
		set
		{
			if (_isExpired == value) return;
			_isExpired = value;

			NotifyPropertyChanged(nameof(IsExpired));
		}
	}

	public DateTime ExpirationDate
	{
		get => _expirationDate;
		set
		{
			if (DateTime.Equals(_expirationDate, value)) return;
			_expirationDate = value;

			NotifyPropertyChanged(nameof(ExpirationDate));
		}
	}

	public bool ShowTimer
	{
		get => _showTimer;
		set
		{
			if (_showTimer == value) return;
			_showTimer = value;

			NotifyPropertyChanged(nameof(ShowTimer));
		}
	}

	public bool IsRefreshing
	{
		get => _isRefreshing;
		set
		{
			if (_isRefreshing == value) return;
			_isRefreshing = value;

			NotifyPropertyChanged(nameof(IsRefreshing));
		}
	}

	public bool HasHallPass
	{
		get => _hasHallPass;
		set
		{
			if (_hasHallPass == value) return;
			_hasHallPass = value;

			NotifyPropertyChanged(nameof(HasHallPass));
		}
	}

	public bool ShowAddPassButton
	{
		get => _showAddPassButton;
		set
		{
			if (_showAddPassButton == value) return;
			_showAddPassButton = value;

			NotifyPropertyChanged(nameof(ShowAddPassButton));
		}
	}

	public bool ShowClosePassButton
	{
		get => _showClosePassButton;
		set
		{
			if (_showClosePassButton == value) return;
			_showClosePassButton = value;

			NotifyPropertyChanged(nameof(ShowClosePassButton));
		}
	}

	public bool ShowScanPassButton
	{
		get => _showScanPassButton;
		set
		{
			if (_showScanPassButton == value) return;
			_showScanPassButton = value;

			NotifyPropertyChanged(nameof(ShowScanPassButton));
		}
	}

	public bool ShowScheduledButton
	{
		get => _showScheduledButton;
		set
		{
			if (_showScheduledButton == value) return;
			_showScheduledButton = value;

			NotifyPropertyChanged(nameof(ShowScheduledButton));
		}
	}

	public PersonHallPassView PersonHallPass
	{
		get => _personHallPass;
		set
		{
			if (Equals(_personHallPass, value)) return;
			_personHallPass = value;

			NotifyPropertyChanged(nameof(PersonHallPass));
		}
	}

	/// <summary>
	/// Updated about once a second by the dispatcher timer from the constructor, so bindings see a
	/// live clock.
	/// </summary>
	public DateTime CurrentDateTime
	{
		get => _currentDateTime;
		set
		{
			if (DateTime.Equals(_currentDateTime, value)) return;
			_currentDateTime = value;

			NotifyPropertyChanged(nameof(CurrentDateTime));
		}
	}

	#endregion

	/// <summary>
	/// Runs on every appearance, so the pass reloads each time the page is shown. InitializeDisplay
	/// runs first so Person is set from local storage before the remote load.
	/// </summary>
	public override async void ViewIsAppearing()
	{
		await InitializeDisplay();

		await LoadData();
	}

	public async Task InitializeDisplay()
	{
		// Looked up locally by school code. On null only HasPerson is cleared, and any earlier
		// Person stays in place.
		var person = await _personService.GetLocalPersonView(Settings.SchoolCode);

		if (person.IsNull())
		{
			HasPerson = false;
			return;
		}

		Person = person;
		HasPerson = true;
	}

	/// <summary>
	/// Everything is hidden before a load, so a failed load leaves no action buttons visible;
	/// DisplayPersonHallPass turns the right ones back on.
	/// </summary>
	private void InitializeButtonsDisplay()
	{
		ShowAddPassButton = false;
		ShowClosePassButton = false;
		ShowScanPassButton = false;
		ShowScheduledButton = false;
		ShowTimer = false;
	}

	private void ResetTime()
	{
		Hours = 0;
		Minutes = 0;
		Seconds = 0;
	}

	/// <summary>
	/// Falls back to a new AppConfigurationView when no configuration is passed. An empty
	/// PersonHallPassView stands in until LoadData replaces it.
	/// </summary>
	public override void Init(object initData)
	{
		if (initData != null)
		{
			Configuration = ((AppConfigurationView)initData);
		}
		else
		{
			Configuration = new AppConfigurationView();
		}

		BackgroundColor = ResourceHelper.FindResource<Color>("DisabledColor");
		PersonHallPass = new PersonHallPassView();
	}

	/// <summary>
	/// Order matters. An Alert is shown as is. A HallPassView is a fresh selection and is wrapped
	/// for the add-confirmation popup. A PersonHallPassView is acted on: with an id it is closed,
	/// otherwise it is added.
	/// </summary>
	public override async void ReverseInit(object data)
	{
		if (data is Alert alert)
		{
			await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, data);
			return;
		}

		if (data is HallPassView hallPass)
		{
			var personHallPass = new PersonHallPassView(hallPass);

			await PopupExtension.PushPopupPageModel<ConfirmHallPassAddPageModel>(CoreMethods, this, personHallPass);
			return;
		}

		if (data is PersonHallPassView passView)
		{
			if (passView.HasId)
			{
				await CloseHallPass(passView.Id);
			}
			else
			{
				await AddHallPass(passView);
			}
		}
	}

	/// <summary>
	/// Each call creates a new timer with a 1000 ms interval. Its Elapsed event runs on a
	/// thread-pool thread, not the UI thread.
	/// </summary>
	public void StartCountDownTimer(DateTime expirationDate)
	{
		ExpirationDate = expirationDate;

		countDownTimer = new System.Timers.Timer();

		countDownTimer.Interval = 1000;
		countDownTimer.Elapsed += CountDownTimerTick;

		countDownTimer.Start();
	}

	private void CountDownTimerTick(object sender, EventArgs e)
	{
		lock (countDownTimerLock)
		{
			// System.Timers can raise Elapsed after the timer is disabled, so a queued tick
			// returns here instead of updating again.
			if (countDownTimer.Enabled == false) return;

			// Example: ExpirationDate 10:05:30 and now 10:03:10 give a remainTime of 2:20, shown
			// as Hours 0, Minutes 2, Seconds 20. TimeSpan.Hours is the component from 0 to 23, not
			// the total.
			remainTime = ExpirationDate - DateTime.UtcNow;

			MainThread.BeginInvokeOnMainThread(() =>
			{
				Hours = remainTime.Hours;
				Minutes = remainTime.Minutes;
				Seconds = remainTime.Seconds;
			});

			// Under one second left counts as expired. The timer is disabled here, inside the
			// lock, so later queued ticks return early. Resetting the digits and switching to the
			// expired look happen on the main thread.
			if (remainTime.TotalMilliseconds < 0 || remainTime.TotalMilliseconds < 1000)
			{
				countDownTimer.Enabled = false;

				MainThread.BeginInvokeOnMainThread(() =>
				{
					StopCountDownTimer();

					DisplayExpiredHallPass();
				});
			}
		}
	}

	/// <summary>
	/// Null-checked because LoadData calls this before any countdown has been created. It disables
	/// only the timer the field currently holds.
	/// </summary>
	private void StopCountDownTimer()
	{
		lock (countDownTimerLock)
		{
			if (countDownTimer.IsNotNull())
			{
				countDownTimer.Enabled = false;

				ResetTime();
			}
		}
	}

	/// <summary>
	/// The parameter is the moment counting starts from; elapsed time is measured from it to the
	/// current UTC time.
	/// </summary>
	public void StartCountUpTimer(DateTime expirationDate)
	{
		ExpirationDate = expirationDate;

		countUpTimer = new System.Timers.Timer();

		countUpTimer.Interval = 1000;
		countUpTimer.Elapsed += CountUpTimerTick;

		countUpTimer.Start();
	}

	private void CountUpTimerTick(object sender, EventArgs e)
	{
		lock (countUpTimerLock)
		{
			if (countUpTimer.Enabled == false) return;

			// Example: a start of 10:00:00 and now 10:07:45 give a fromTime of 7:45, shown as
			// Hours 0, Minutes 7, Seconds 45.
			fromTime = DateTime.UtcNow - ExpirationDate;

			MainThread.BeginInvokeOnMainThread(() =>
			{
				Hours = fromTime.Hours;
				Minutes = fromTime.Minutes;
				Seconds = fromTime.Seconds;
			});

			if (fromTime.TotalMilliseconds < 0 || fromTime.TotalMilliseconds < 1000)
			{
				StopCountUpTimer();
			}
		}
	}

	/// <summary>
	/// Null-checked because LoadData calls this before any count-up timer has been created.
	/// </summary>
	private void StopCountUpTimer()
	{
		lock (countUpTimerLock)
		{
			if (countUpTimer.IsNotNull())
			{
				countUpTimer.Enabled = false;

				ResetTime();
			}
		}
	}

	/// <summary>
	/// The status is cleared first and the scheduled button always shown. A null pass gives the "No
	/// Hall Pass" placeholder, with the add and scan buttons taken from the configuration.
	/// </summary>
	private void DisplayPersonHallPass(PersonHallPassView hallPass)
	{
		StatusDisplay = string.Empty;
		ShowStatus = false;
		ShowScheduledButton = true;

		if (hallPass.IsNull())
		{
			HasHallPass = false;
			BackgroundColor = ResourceHelper.FindResource<Color>("DisabledColor");
			TextColor = Colors.Black;
			ShowAddPassButton = Configuration.IsAddHallPassEnabled;
			ShowScanPassButton = Configuration.IsScanHallPassEnabled;
			PersonHallPass = new PersonHallPassView("No Hall Pass");
			IsExpired = false;
			return;
		}

		HasHallPass = true;
		ShowAddPassButton = false;
		ShowScanPassButton = true;
		// Close is offered only for a pass where IsSystemUser is true and HasQrCode is false.
		ShowClosePassButton = hallPass.IsSystemUser && !hallPass.HasQrCode;

		if (hallPass.IsExpired)
		{
			TextColor = Colors.White;
			BackgroundColor = ResourceHelper.FindResource<Color>("ExpiredColor");
			PersonHallPass = hallPass;
			IsExpired = true;

			if (Configuration.ShowHallPassDurationTimer)
			{
				// Counts up from the pass's own expiration date, so the timer shows how long the
				// pass has been overdue.
				StartCountUpTimer(PersonHallPass.ExpirationDate);

				ShowTimer = true;
			}
			else
			{
				StatusDisplay = "EXPIRED";
				ShowStatus = true;
			}
		}
		else
		{
			// ActiveColorCode is parsed as a color string. Text is set black when ToBlackOrWhite
			// returns white and white otherwise, so text takes the opposite of that result.
			TextColor = Color.FromArgb(hallPass.ActiveColorCode).ToBlackOrWhite() == Colors.White ? Colors.Black : Colors.White;
			BackgroundColor = Color.FromArgb(hallPass.ActiveColorCode);
			PersonHallPass = hallPass;
			IsExpired = false;

			if (Configuration.ShowHallPassDurationTimer)
			{
				StartCountDownTimer(PersonHallPass.ExpirationDate);

				ShowTimer = true;
			}
			else
			{
				StatusDisplay = "ACTIVE";
				ShowStatus = true;
			}
		}
	}

	/// <summary>
	/// Reached when the countdown ends while the page is showing. PersonHallPass is left unchanged,
	/// and the count-up starts from the current UTC time rather than the pass's expiration date.
	/// </summary>
	private void DisplayExpiredHallPass()
	{
		ShowTimer = false;
		ShowStatus = false;

		TextColor = Colors.White;
		BackgroundColor = ResourceHelper.FindResource<Color>("ExpiredColor");
		IsExpired = true;

		if (Configuration.ShowHallPassDurationTimer)
		{
			StartCountUpTimer(DateTime.UtcNow);

			ShowTimer = true;
		}
		else
		{
			StatusDisplay = "EXPIRED";
			ShowStatus = true;
		}
	}

	private async Task LoadData()
	{
		// Without internet it returns before the timers are stopped, so the current display and
		// any running timer keep going.
		if (Connectivity.NetworkAccess != NetworkAccess.Internet)
		{
			await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.NoInternet());
			return;
		}

		// Both timers stop before reloading so an old timer cannot keep writing Hours, Minutes and
		// Seconds over those of the timer DisplayPersonHallPass may start.
		StopCountDownTimer();
		StopCountUpTimer();

		try
		{
			InitializeButtonsDisplay();

			CurrentPage.IsBusy = true;

			var hallPassesResult = await _personService.GetRemotePersonHallPass();

			// Unauthorized also resets the school registration, with this page model passed along.
			// Update-required and error show an alert. Any other response displays Item, and a
			// null Item becomes the "No Hall Pass" state.
			switch (hallPassesResult.Response)
			{
				case RemoteDataResultTypes.Unauthorized:
					await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.Unauthorized());
					await _registrationService.ResetSchoolRegistration(this);

					return;
				case RemoteDataResultTypes.AppUpdateRequired:
					await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.AppUpdateRequired());
					return;
				case RemoteDataResultTypes.Error:
					await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.GeneralError());
					return;
				default:
					DisplayPersonHallPass(hallPassesResult.Item);
					break;
			}
		}
		catch (Exception exception)
		{
			await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.GeneralError());
			return;
		}
		finally
		{
			// Runs after every return inside the try as well as after exceptions, so the busy
			// indicator is always cleared.
			CurrentPage.IsBusy = false;
		}
	}

	/// <summary>
	/// Only HallPassCode is sent. On Added, LoadData reloads the page, setting and clearing IsBusy
	/// itself before this finally clears it again.
	/// </summary>
	private async Task AddHallPass(PersonHallPassView personHallPass)
	{
		try
		{
			CurrentPage.IsBusy = true;

			var addHallPassResult = await _personService.AddPersonHallPass(personHallPass.HallPassCode);

			switch (addHallPassResult)
			{
				case AddPersonHallPassResults.Added:
					await LoadData();
					break;
				// Disabled, AtLimit and Blackout share one "not available" message. Any result not
				// listed falls to the general error.
				case AddPersonHallPassResults.Disabled:
				case AddPersonHallPassResults.AtLimit:
				case AddPersonHallPassResults.Blackout:
					await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, this, ErrorMessages.HallPassNotAvailable());
					break;
				case AddPersonHallPassResults.HasExisting:
					await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, this, ErrorMessages.ExistingHallPass());
					break;
				case AddPersonHallPassResults.AtIndividualLimit:
					await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, this, ErrorMessages.HallPassIndividualLimit());
					break;
				case AddPersonHallPassResults.Restricted:
					await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, this, ErrorMessages.HallPassRestriction());
					break;
				case AddPersonHallPassResults.NotEligible:
					await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, this, ErrorMessages.HallPassNotEligible());
					break;
				case AddPersonHallPassResults.Cooldown:
					await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, this, ErrorMessages.HallPassCoolDown());
					break;
				default:
					await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, this, ErrorMessages.GeneralError());
					break;
			}
		}
		catch (Exception exception)
		{
			await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, this, ErrorMessages.GeneralError());
		}
		finally
		{
			CurrentPage.IsBusy = false;
		}
	}

	/// <summary>
	/// Only Success reloads the page; every other result shows the not-closed alert and leaves the
	/// current display in place.
	/// </summary>
	private async Task CloseHallPass(int id)
	{
		try
		{
			CurrentPage.IsBusy = true;

			var result = await _personService.ClosePersonHallPass(id);

			if (result == RemoteDataResultTypes.Success)
			{
				await LoadData();
			}
			else
			{
				await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, this, ErrorMessages.HallPassNotClosed());
			}
		}
		catch (Exception exception)
		{
			await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, this, ErrorMessages.GeneralError());
		}
		finally
		{
			CurrentPage.IsBusy = false;
		}
	}

	#region Commands

	/// <summary>
	/// All six commands are assigned once in the constructor. Their setters still raise change
	/// notifications, and BackCommand's setter is protected.
	/// </summary>
	private ICommand _refreshCommand;

	public ICommand RefreshCommand
	{
		get => _refreshCommand;
		set
		{
			if (Equals(_refreshCommand, value)) return;
			_refreshCommand = value;

			NotifyPropertyChanged(nameof(RefreshCommand));
		}
	}

	private ICommand _backCommand;

	public ICommand BackCommand
	{
		get => _backCommand;
		protected set
		{
			if (Equals(_backCommand, value)) return;
			_backCommand = value;

			NotifyPropertyChanged(nameof(BackCommand));
		}
	}

	private ICommand _addPassCommand;

	public ICommand AddPassCommand
	{
		get => _addPassCommand;
		set
		{
			if (Equals(_addPassCommand, value)) return;
			_addPassCommand = value;

			NotifyPropertyChanged(nameof(AddPassCommand));
		}
	}

	private ICommand _closePassCommand;

	public ICommand ClosePassCommand
	{
		get => _closePassCommand;
		set
		{
			if (Equals(_closePassCommand, value)) return;
			_closePassCommand = value;

			NotifyPropertyChanged(nameof(ClosePassCommand));
		}
	}

	private ICommand _scanQrCodeCommand;

	public ICommand ScanQrCodeCommand
	{
		get => _scanQrCodeCommand;
		set
		{
			if (Equals(_scanQrCodeCommand, value)) return;
			_scanQrCodeCommand = value;

			NotifyPropertyChanged(nameof(ScanQrCodeCommand));
		}
	}

	private ICommand _upcomingPassesCommand;

	public ICommand UpcomingPassesCommand
	{
		get => _upcomingPassesCommand;
		set
		{
			if (Equals(_upcomingPassesCommand, value)) return;
			_upcomingPassesCommand = value;

			NotifyPropertyChanged(nameof(UpcomingPassesCommand));
		}
	}
	#endregion

}
