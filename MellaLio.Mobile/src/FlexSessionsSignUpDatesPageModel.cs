/*
 * Lists the upcoming flex-session sign-up dates and time slots, and opens a chosen date's sign-up
 * page. Init stores the AppConfigurationView passed in. On first appearance, LoadData fetches the
 * upcoming sign-up data, and DisplayResult spreads it over IsSignUpClosed, Times and Dates.
 * Pull-to-refresh goes through ForceLoadData. Choosing a date goes through SelectedDate to
 * DateSelected, which pushes FlexSessionsSignUpDatePageModel with that date, where Init stores it
 * as SignUpDate.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Controls.UserDialogs.Maui;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;

namespace MellaLio.Mobile;

public class FlexSessionsSignUpDatesPageModel : BasePageModel
{
	private bool _isRefreshing;
	private bool _isSignUpClosed;
	private ObservableCollection<FlexSessionSignUpDateView> _dates;
	private ObservableCollection<FlexScheduleSignUpTimeView> _times;
	private AppConfigurationView _configuration;
	private readonly IRegistrationService _registrationService;
	private readonly IPersonService _personService;
	private FlexSessionSignUpDateView _selectedDate;
	private ICommand _refreshCommand;
	private ICommand _dateSelected;

	#region Constructors
	public FlexSessionsSignUpDatesPageModel(IPersonService personService, IRegistrationService registrationService)
		: base()
	{
		_personService = personService;
		_registrationService = registrationService;

		RefreshCommand = new Command(async () =>
		{
			IsRefreshing = true;

			await ForceLoadData();

			IsRefreshing = false;
		});

		// Entries whose HasDate is false are ignored; others become the init data of the
		// single-day page.
		DateSelected = new Command<FlexSessionSignUpDateView>((FlexSessionSignUpDateView date) =>
		{
			if (!date.HasDate)
			{
				return;
			}

			CoreMethods.PushPageModel<FlexSessionsSignUpDatePageModel>(date);
		});
	}
	#endregion

	#region Properties
	public bool IsRefreshing
	{
		get => _isRefreshing;
		set
		{
			if (_isRefreshing == value)
			{
				return;
			}

			_isRefreshing = value;
			NotifyPropertyChanged();
		}
	}

	public bool IsSignUpClosed
	{
		get => _isSignUpClosed;
		set
		{
			if (_isSignUpClosed == value)
			{
				return;
			}

			_isSignUpClosed = value;
			NotifyPropertyChanged();
		}
	}

	public ObservableCollection<FlexSessionSignUpDateView> Dates
	{
		get => _dates;
		set
		{
			if (Equals(_dates, value))
			{
				return;
			}

			_dates = value;
			NotifyPropertyChanged();
		}
	}

	public ObservableCollection<FlexScheduleSignUpTimeView> Times
	{
		get => _times;
		set
		{
			if (Equals(_times, value))
			{
				return;
			}

			_times = value;
			NotifyPropertyChanged();
		}
	}

	public AppConfigurationView Configuration
	{
		get => _configuration;
		set
		{
			if (Equals(_configuration, value))
			{
				return;
			}

			_configuration = value;
			NotifyPropertyChanged();
		}
	}
	#endregion

	#region Methods
	/// <summary>
	/// initData must be an AppConfigurationView; null closes the page instead, and any other type
	/// throws on the cast.
	/// </summary>
	public override void Init(Object initData)
	{
		if (initData is not null)
		{
			Configuration = (AppConfigurationView)initData;
		}
		else
		{
			CoreMethods.PopPageModel();
		}
	}

	/// <summary>
	/// Data loads only while HasAppeared is false, so coming back from a date page keeps the
	/// current lists; later updates come from pull-to-refresh.
	/// </summary>
	public override async void ViewIsAppearing()
	{
		if (!HasAppeared)
		{
			await LoadData();
		}

		base.ViewIsAppearing();
	}

	/// <summary>
	/// With a result, IsSignUpClosed is copied, and Times falls back to a single
	/// FlexScheduleSignUpTimeView(true) entry when HasTimes is false. Without a result, which is
	/// what every failure path passes, IsSignUpClosed becomes false and Dates becomes one
	/// FlexSessionSignUpDateView(true) entry, while Times keeps its earlier contents.
	/// </summary>
	void DisplayResult(FlexSessionUpcomingSignUpDateView result = null)
	{
		if (result.IsNotNull())
		{
			IsSignUpClosed = result.IsSignUpClosed;
			Times = result.HasTimes
				? new ObservableCollection<FlexScheduleSignUpTimeView>(result.Times)
				: new ObservableCollection<FlexScheduleSignUpTimeView>(new List<FlexScheduleSignUpTimeView>()
				{
					new FlexScheduleSignUpTimeView(true)
				});

			// With HasDates, entries are sorted by calendar day only, reading Date!.Value, so an
			// entry without a Date would throw here. Two entries on the same day keep their
			// incoming order because OrderBy is stable. Without HasDates, DateDisplays is shown as
			// received.
			Dates = result.HasDates
				? new ObservableCollection<FlexSessionSignUpDateView>(result.DateDisplays.OrderBy(x => x.Date!.Value.Date))
				: new ObservableCollection<FlexSessionSignUpDateView>(result.DateDisplays);
		}
		else
		{
			IsSignUpClosed = false;
			Dates = new ObservableCollection<FlexSessionSignUpDateView>(new List<FlexSessionSignUpDateView>()
			{
				new FlexSessionSignUpDateView(true)
			});
		}
	}

	/// <summary>
	/// Pull-to-refresh path: when offline it only shows a toast and keeps the current lists,
	/// instead of LoadData's popup and placeholder.
	/// </summary>
	private async Task ForceLoadData()
	{
		if (Connectivity.NetworkAccess != NetworkAccess.Internet)
		{
			UserDialogs.Instance.ShowToast(new ToastConfig
			{
				Message = "No Internet connection available",
				Duration = TimeSpan.FromSeconds(2)
			});

			return;
		}

		await LoadData();
	}

	/// <summary>
	/// The request takes no date. Unauthorized resets the registration without redrawing, other
	/// failures show the placeholder, and any other response displays remoteResult.Item.
	/// </summary>
	async Task LoadData()
	{
		if (Connectivity.NetworkAccess != NetworkAccess.Internet)
		{
			await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet());
			DisplayResult();
			return;
		}

		try
		{
			CurrentPage.IsBusy = true;

			var remoteResult = await _personService.GetRemoteUpcomingFlexSessionSignUp();

			switch (remoteResult.Response)
			{
				case RemoteDataResultTypes.Unauthorized:
					await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized());
					await _registrationService.ResetSchoolRegistration(this);
					break;
				case RemoteDataResultTypes.AppUpdateRequired:
					await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired());
					DisplayResult();
					break;
				case RemoteDataResultTypes.Error:
					await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.GeneralError());
					DisplayResult();
					break;
				default:
					DisplayResult(remoteResult.Item);
					break;
			}
		}
		catch (Exception)
		{
			await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable());
			DisplayResult();
		}
		finally
		{
			// Cleared in finally so the busy indicator stops on every outcome, including an
			// exception.
			CurrentPage.IsBusy = false;
		}
	}
	#endregion

	#region Commands
	public FlexSessionSignUpDateView SelectedDate
	{
		get => _selectedDate;
		set
		{
			if (Equals(_selectedDate, value))
			{
				return;
			}

			_selectedDate = value;
			NotifyPropertyChanged();

			// Clearing the selection right away leaves no highlight and lets the same date be
			// chosen again; the command runs with the saved value.
			if (value is not null)
			{
				_selectedDate = null;
				NotifyPropertyChanged();

				DateSelected.Execute(value);
			}
		}
	}

	public ICommand RefreshCommand
	{
		get => _refreshCommand;
		set
		{
			if (Equals(_refreshCommand, value))
			{
				return;
			}

			_refreshCommand = value;
			NotifyPropertyChanged();
		}
	}

	public ICommand DateSelected
	{
		get => _dateSelected;
		protected set
		{
			if (Equals(_dateSelected, value))
			{
				return;
			}

			_dateSelected = value;
			NotifyPropertyChanged();
		}
	}
	#endregion
}
