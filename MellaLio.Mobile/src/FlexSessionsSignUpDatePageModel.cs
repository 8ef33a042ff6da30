/*
 * Shows one day's flex-session sign-ups grouped by session track, with a search filter and a way
 * to open a chosen sign-up. Init stores the day passed in. Each time the view appears, the search
 * is cleared and LoadData fetches that day's sign-ups into RemoteSignUps. DisplaySignUps then
 * turns them into the sorted groups bound to SignUpsGrouped. Typing into SearchText runs
 * SearchCommand, which filters RemoteSignUps by session name and rebuilds the groups, while
 * RemoteSignUps itself stays unfiltered.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Controls.UserDialogs.Maui;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;

namespace MellaLio.Mobile;

public class FlexSessionsSignUpDatePageModel : BasePageModel
{
	private bool _isRefreshing;
	private bool _showSearchBar;
	private ObservableCollection<Grouping<FlexTrackGroupView, FlexSessionPersonSignUpDateView>> _signUpsGrouped;
	/// <summary>
	/// Unfiltered sign-ups from the last load; the search reads from here, so clearing the search
	/// restores every row without another request.
	/// </summary>
	private List<FlexSessionPersonSignUpDateView> _remoteSignUps;
	private FlexSessionSignUpDateView _signUpDate;
	private readonly IRegistrationService _registrationService;
	private readonly IPersonService _personService;
	private FlexSessionPersonSignUpDateView _selectedSignUp;
	private string _searchText = string.Empty;
	private ICommand _refreshCommand;
	private ICommand _searchCommand;
	private ICommand _signUpSelected;

    #region Constructors
    public FlexSessionsSignUpDatePageModel(IPersonService personService, IRegistrationService registrationService) : base()
	{
		_personService = personService;
		_registrationService = registrationService;

		RefreshCommand = new Command(async () =>
		{
			IsRefreshing = true;
			await ForceLoadData();
			IsRefreshing = false;
		});

		SearchCommand = new Command(() => DisplaySignUps(_searchText));

		// Rows whose CanSelect is false are ignored; others open FlexSessionSignUpDatePageModel
		// with the row as its init data.
		SignUpSelected = new Command<FlexSessionPersonSignUpDateView>((FlexSessionPersonSignUpDateView signUp) =>
		{
			if (!signUp.CanSelect)
			{
				return;
			}

			CoreMethods.PushPageModel<FlexSessionSignUpDatePageModel>(signUp);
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

	public bool ShowSearchBar
	{
		get => _showSearchBar;
		set
		{
			if (_showSearchBar == value)
			{
				return;
			}

			_showSearchBar = value;
			NotifyPropertyChanged();
		}
	}

	public ObservableCollection<Grouping<FlexTrackGroupView, FlexSessionPersonSignUpDateView>> SignUpsGrouped
	{
		get => _signUpsGrouped;
		set
		{
			if (Equals(_signUpsGrouped, value))
			{
				return;
			}

			_signUpsGrouped = value;
			NotifyPropertyChanged();
		}
	}

	public List<FlexSessionPersonSignUpDateView> RemoteSignUps
	{
		get => _remoteSignUps;
		set
		{
			if (Equals(_remoteSignUps, value))
			{
				return;
			}

			_remoteSignUps = value;
			NotifyPropertyChanged();
		}
	}

	public FlexSessionSignUpDateView SignUpDate
	{
		get => _signUpDate;
		set
		{
			if (Equals(_signUpDate, value))
			{
				return;
			}

			_signUpDate = value;
			NotifyPropertyChanged();
		}
	}

    #endregion

    #region Methods
	/// <summary>
	/// initData must be a FlexSessionSignUpDateView; null closes the page instead, and any other
	/// type throws on the cast.
	/// </summary>
	public override void Init(object initData)
	{
		if (initData is not null)
		{
			SignUpDate = (FlexSessionSignUpDateView)initData;
		}
		else
		{
			CoreMethods.PopPageModel();
		}
	}

	/// <summary>
	/// Clearing SearchText first resets the filter; if it is already empty, the setter does
	/// nothing. The load runs on every appearance, so returning from a sign-up page refetches the
	/// day.
	/// </summary>
	public override async void ViewIsAppearing()
	{
		SearchText = string.Empty;

		await LoadData();

		base.ViewIsAppearing();
	}

	ObservableCollection<Grouping<FlexTrackGroupView, FlexSessionPersonSignUpDateView>> DefaultList()
	{
		return new ()
		{
			new Grouping<FlexTrackGroupView, FlexSessionPersonSignUpDateView>(new FlexTrackGroupView("", "No sessions today", "#999999"),
				new List<FlexSessionPersonSignUpDateView>
				{
					new FlexSessionPersonSignUpDateView("No sessions")
				})
		};
	}

	/// <summary>
	/// A non-null result is copied into RemoteSignUps and shows the search bar; null, used by every
	/// failure path, leaves RemoteSignUps empty so the placeholder appears. ShowSearchBar is not
	/// turned off here.
	/// </summary>
	void DisplayResult(List<FlexSessionPersonSignUpDateView> result = null)
	{
		if (result.IsNotNull())
		{
			RemoteSignUps = new List<FlexSessionPersonSignUpDateView>(result);
			ShowSearchBar = true;
		}
		else
		{
			RemoteSignUps = new List<FlexSessionPersonSignUpDateView>();
		}

		DisplaySignUps(RemoteSignUps);
	}

	/// <summary>
	/// Groups by track code, name and colour together, orders the groups by track name and the rows
	/// by session name. For example, Robotics and Chess in Science plus Painting in Art give Art
	/// [Painting], then Science [Chess, Robotics]. Null or empty input shows DefaultList.
	/// </summary>
	void DisplaySignUps(List<FlexSessionPersonSignUpDateView> signUps = null)
	{
		if (signUps.IsNotNullOrEmpty())
		{
			var result = signUps
				.GroupBy(g => new
				{
					g.SessionTrackCode,
					g.SessionTrackName,
					g.SessionTrackColorCode
				})
				.OrderBy(o => o.Key.SessionTrackName).Select(s => new Grouping<FlexTrackGroupView, FlexSessionPersonSignUpDateView>(new FlexTrackGroupView(s.Key.SessionTrackCode, s.Key.SessionTrackName, s.Key.SessionTrackColorCode),
					s.OrderBy(a => a.SessionName).ToList()))
				.ToList();

			SignUpsGrouped = new ObservableCollection<Grouping<FlexTrackGroupView, FlexSessionPersonSignUpDateView>>(result);
		}
		else
		{
			SignUpsGrouped = new ObservableCollection<Grouping<FlexTrackGroupView, FlexSessionPersonSignUpDateView>>(DefaultList());
		}
	}

	/// <summary>
	/// Keeps rows whose SessionName contains the text, ignoring case, so rob matches Robotics; no
	/// match gives an empty list and so the placeholder.
	/// </summary>
	void DisplaySignUps(string text)
	{
		if (text.IsNullOrEmpty())
		{
			DisplaySignUps(RemoteSignUps);
			return;
		}

		var signUps = RemoteSignUps.Where(x =>
			x.SessionName.Contains(text, StringComparison.OrdinalIgnoreCase))
			.ToList();

		DisplaySignUps(signUps);
	}

	/// <summary>
	/// Pull-to-refresh path: when offline it only shows a short toast and keeps the current list,
	/// whereas LoadData would show a popup and replace the list with the placeholder.
	/// </summary>
	private async Task ForceLoadData()
	{
		if (Connectivity.NetworkAccess != NetworkAccess.Internet)
		{
			UserDialogs.Instance.ShowToast(new ToastConfig()
			{
				Message = "No Internet connection available",
				Duration = TimeSpan.FromSeconds(2)
			});

			return;
		}

		await LoadData();
	}

	/// <summary>
	/// Every outcome but Unauthorized ends in DisplayResult; Unauthorized resets the school
	/// registration and leaves the displayed groups as they were.
	/// </summary>
	private async Task LoadData()
	{
		if (Connectivity.NetworkAccess != NetworkAccess.Internet)
		{
			await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet());
			DisplayResult();
			return;
		}

		if (!SignUpDate.Date.HasValue)
		{
			DisplayResult();
			return;
		}

		// IsBusy is cleared in finally, so the busy indicator stops after success, any response
		// code or an exception.
		try
		{
			CurrentPage.IsBusy = true;

			var remoteResult = await _personService.GetFlexSessionUpcomingPersonSignUpDate(SignUpDate.Date.Value);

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
					DisplayResult(remoteResult.Items);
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
			CurrentPage.IsBusy = false;
		}
	}
    #endregion

	#region Commands
	public string SearchText
	{
		get => _searchText;
		set
		{
			// Null becomes an empty string. Every change runs SearchCommand, so the list refilters
			// on each keystroke.
			if (_searchText != value)
			{
				_searchText = value ?? string.Empty;

				NotifyPropertyChanged();

				if (SearchCommand.CanExecute(null))
				{
					SearchCommand.Execute(null);
				}
			}
		}
	}

	public FlexSessionPersonSignUpDateView SelectedSignUp
	{
		get => _selectedSignUp;
		set
		{
			if (Equals(_selectedSignUp, value))
			{
				return;
			}

			_selectedSignUp = value;
			NotifyPropertyChanged();

			// The selection is cleared at once and the command runs with the saved row, so no
			// highlight stays and tapping the same row again still navigates.
			if (value is not null)
			{
				_selectedSignUp = null;
				NotifyPropertyChanged();

				SignUpSelected.Execute(value);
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

	public ICommand SearchCommand
	{
		get => _searchCommand;
		protected set
		{
			if (Equals(_searchCommand, value))
			{
				return;
			}

			_searchCommand = value;
			NotifyPropertyChanged();
		}
	}

	public ICommand SignUpSelected
	{
		get => _signUpSelected;
		protected set
		{
			if (Equals(_signUpSelected, value))
			{
				return;
			}

			_signUpSelected = value;
			NotifyPropertyChanged();
		}
	}
	#endregion
}
