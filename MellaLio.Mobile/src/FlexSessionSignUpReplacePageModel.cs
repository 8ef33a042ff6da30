/*
 * Lets the user pick a replacement flex session for an existing sign-up. Init receives the sign-up
 * being replaced. On appearing, LoadData fetches upcoming sign-up dates for its date,
 * DisplayResult caches them in RemoteSignUps, and DisplaySignUps keeps unsigned entries in the
 * same track, grouped and sorted. Search text re-filters that cache without a network call.
 * Tapping a row opens a confirmation popup, whose result comes back through ReverseInit to
 * ReplaceSignUp, which closes the page on success.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Controls.UserDialogs.Maui;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;
using Microsoft.Maui.Networking;

namespace MellaLio.Mobile;

public class FlexSessionSignUpReplacePageModel : BasePageModel
{
    private readonly IRegistrationService _registrationService;
    private readonly IPersonService       _personService;

    private bool                                                          _isRefreshing;
    private bool                                                          _showSearchBar;
    /// <summary>
    /// Grouped rows bound to the list. Replaced wholesale on every filter rather than edited in
    /// place.
    /// </summary>
    private ObservableCollection<Grouping<FlexTrackGroupView, FlexSessionPersonSignUpDateView>> _signUpsGrouped;
    /// <summary>
    /// Unfiltered copy of the last load. Every search filters against this, so searching never
    /// re-queries the service.
    /// </summary>
    private List<FlexSessionPersonSignUpDateView>                         _remoteSignUps;
    /// <summary>
    /// Set by Init and read by the filter, the load and row selection, so Init must run before the
    /// page appears.
    /// </summary>
    private FlexSessionSignUpView                                         _signUpReplace;

    private string                         _searchText = string.Empty;
    private FlexSessionPersonSignUpDateView _selectedSignUp;

    private ICommand _refreshCommand;
    private ICommand _searchCommand;
    private ICommand _signUpSelected;

    #region Constructors

    public FlexSessionSignUpReplacePageModel(IPersonService       personService,
                                             IRegistrationService registrationService)
    {
        _personService       = personService;
        _registrationService = registrationService;

        // IsRefreshing is cleared after ForceLoadData returns, so the refresh indicator also stops
        // when ForceLoadData bails out offline.
        RefreshCommand = new Command(async () =>
        {
            IsRefreshing = true;
            await ForceLoadData();
            IsRefreshing = false;
        });

        // Reads the field rather than a command parameter, so it always filters by the current
        // SearchText.
        SearchCommand = new Command(() => { DisplaySignUps(_searchText); });

        SignUpSelected = new Command<FlexSessionPersonSignUpDateView>(async signUp =>
        {
			// Rows marked IsDefault are ignored, so tapping them opens nothing.
			if(signUp.IsDefault) return;

			// Carries ReplaceSignUpId and the date from SignUpReplace, so the later replace call
			// knows which existing sign-up to swap out.
			var toSignUp = new FlexSessionEditSignUpView(signUp.SessionName, signUp.SignUpId,
				signUp.SessionTrackSignUpOption, signUp.IsSignedUp)
			{
				SessionCode = signUp.SessionCode,
				ReplaceSignUpId = SignUpReplace.ReplaceSignUpId,
				Date = SignUpReplace.SignUpDate
			};

           // The confirmation page answers through ReverseInit rather than through this await.
           await CoreMethods.PushPopupPageModel<ConfirmFlexSessionSignUpPageModel>(this, toSignUp);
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
	    get =>  _signUpsGrouped;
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

    public FlexSessionSignUpView SignUpReplace
    {
        get => _signUpReplace;
        set
        {
            if (Equals(_signUpReplace, value))
            {
                return;
            }

            _signUpReplace = value;
            NotifyPropertyChanged();
		}
    }
    #endregion

    #region Overrides

    /// <summary>
    /// A null argument closes the page straight away, because the other members dereference
    /// SignUpReplace.
    /// </summary>
    public override void Init(object initData)
    {
        if (initData != null)
        {
            SignUpReplace = (FlexSessionSignUpView)initData;
        }
        else
        {
            CoreMethods.PopPageModel(false, true);
        }
    }

    /// <summary>
    /// Submits the confirmed replacement. Offline it only shows an alert and leaves the page open.
    /// </summary>
    private async Task ReplaceSignUp(FlexSessionEditSignUpView signUp)
    {
        var network = Connectivity.NetworkAccess;
        if (network != NetworkAccess.Internet)
        {
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet());
            return;
        }

        CurrentPage.IsBusy = true;
        var result = await _personService.FlexSessionReplaceSignUp(signUp);
        CurrentPage.IsBusy = false;

        // Success closes this page. Any other response shows NotSignedUp built from result.Item.
        if (result.Response == RemoteDataResultTypes.Success)
        {
            CoreMethods.PopPageModel(this, false, true);
        }
        else
        {
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(
                ErrorMessages.NotSignedUp(result.Item));
        }
    }

    /// <summary>
    /// An Alert is shown again as a popup, and an edit view triggers the replacement. Anything
    /// else, including null, such as a cancelled confirmation, closes this page.
    /// </summary>
    public override async void ReverseInit(object data)
    {
        switch (data)
        {
            case Alert alert:
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(alert);
                break;
            case FlexSessionEditSignUpView editSignUpView:
                await ReplaceSignUp(editSignUpView);
                break;
            default:
                CoreMethods.PopPageModel(this, false, true);
                break;
        }
    }

    public override async void ViewIsAppearing()
    {
        // The setter re-runs the search. Before the first load RemoteSignUps is null, so this
        // shows the placeholder until LoadData finishes.
        SearchText = string.Empty;
        await LoadData();
        base.ViewIsAppearing();
    }

    #endregion

    #region Members

    public string SearchText
    {
        get => _searchText;
        set
        {
            if (_searchText == value)
			{
				return;
			}

			// Null is stored as empty, so the text filter never sees null.
			_searchText = value ?? string.Empty;
            NotifyPropertyChanged();
            // Every change re-filters immediately, giving search-as-you-type.
            if (SearchCommand.CanExecute(null))
            {
                SearchCommand.Execute(null);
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

            // Clearing the selection only notifies and stops here, so it does not fire the command
            // again.
            if (value == null) return;

            // The selection is reset right after being set, so the same row can be tapped again.
            // The command gets the captured value.
            _selectedSignUp = null;
            NotifyPropertyChanged();
            SignUpSelected.Execute(value);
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

    #region Methods

    /// <summary>
    /// Single placeholder group shown when there is no data at all.
    /// </summary>
    private ObservableCollection<Grouping<FlexTrackGroupView, FlexSessionPersonSignUpDateView>> DefaultList()
    {
	    //default datasource
	    var signUps = new ObservableCollection<Grouping<FlexTrackGroupView, FlexSessionPersonSignUpDateView>>
	    {
		    new(new FlexTrackGroupView("", "No sessions today", "#999999"), new List<FlexSessionPersonSignUpDateView>
		    {
			    new("No sessions")
		    })
	    };

	    return signUps;
    }

    /// <summary>
    /// Copies the list so later filtering never touches the service's list. A null result yields an
    /// empty cache, which DisplaySignUps shows as the placeholder. ShowSearchBar is only ever
    /// turned on here.
    /// </summary>
    private void DisplayResult(List<FlexSessionPersonSignUpDateView> result = null)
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
    /// Null or empty input shows DefaultList. If input exists but nothing passes the filter, the
    /// result is an empty collection, not the placeholder. Example: Yoga and Art in track Wellness
    /// plus Chess in track Clubs give groups Clubs [Chess] then Wellness [Art, Yoga].
    /// </summary>
    private void DisplaySignUps(List<FlexSessionPersonSignUpDateView> signUps = null)
    {
	    //filter
	    if (signUps.IsNotNullOrEmpty())
	    {
            // Drops sessions already signed up for and any outside the track of the sign-up being
            // replaced.
            signUps = signUps.Where(x => !x.IsSignedUp && x.SessionTrackCode == SignUpReplace.SessionTrackCode).ToList();

            //group
		    var query = signUps
			    .GroupBy(g => new
			    {
				    SessionTrackCode = g.SessionTrackCode, SessionTrackName = g.SessionTrackName, SessionTrackColorCode = g.SessionTrackColorCode
			    })
			    .OrderBy(o => o.Key.SessionTrackName)
			    .Select(s => new Grouping<FlexTrackGroupView, FlexSessionPersonSignUpDateView>(
				    new FlexTrackGroupView(s.Key.SessionTrackCode, s.Key.SessionTrackName, s.Key.SessionTrackColorCode),
				    s.OrderBy(a => a.SessionName).ToList()))
			    .ToList();

		    SignUpsGrouped = new ObservableCollection<Grouping<FlexTrackGroupView, FlexSessionPersonSignUpDateView>>(query);
	    }
	    else
		    SignUpsGrouped = new ObservableCollection<Grouping<FlexTrackGroupView, FlexSessionPersonSignUpDateView>>(DefaultList());
    }

    /// <summary>
    /// Case-insensitive substring match on SessionName, so "yoga" matches "Morning Yoga". The
    /// result still goes through the track filter above.
    /// </summary>
    private void DisplaySignUps(string text)
    {
	    if (text.IsNullOrEmpty())
	    {
		    // Empty text restores the full cached list.
		    DisplaySignUps(RemoteSignUps);
		    return;
	    }

	    var signUps = RemoteSignUps.Where(x => x.SessionName.Contains(text, StringComparison.OrdinalIgnoreCase)).ToList();

	    DisplaySignUps(signUps);
    }

    /// <summary>
    /// Pull-to-refresh path. Offline it shows a two-second toast instead of a popup and leaves the
    /// current list untouched.
    /// </summary>
    private async Task ForceLoadData()
    {
		var network = Connectivity.NetworkAccess;
	    if (network != NetworkAccess.Internet)
	    {
		    UserDialogs.Instance.ShowToast(new ToastConfig
		    {
			    Message  = "No Internet connection available",
			    Duration = TimeSpan.FromSeconds(2)
		    });
		    return;
	    }

	    await LoadData();
    }

    /// <summary>
    /// Offline it shows an alert and replaces the list with the placeholder. It also drives the
    /// page busy indicator around the fetch.
    /// </summary>
    private async Task LoadData()
    {
        var network = Connectivity.NetworkAccess;
        if (network != NetworkAccess.Internet)
        {
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet());
            DisplayResult();
            return;
        }

        if (!SignUpReplace.SignUpDate.IsNotNull())
            DisplayResult();

        try
        {
            CurrentPage.IsBusy = true;

            var result = await _personService.GetFlexSessionUpcomingPersonSignUpDate(SignUpReplace.SignUpDate);

            // Unauthorized resets the school registration and leaves the list as it is.
            // AppUpdateRequired and Error show an alert and the placeholder. Every other response,
            // Success included, shows result.Items.
            switch (result.Response)
            {
                case RemoteDataResultTypes.Unauthorized:
                    {
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized());
                        await _registrationService.ResetSchoolRegistration(this);
                        break;
                    }
                case RemoteDataResultTypes.AppUpdateRequired:
                    {
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired());
                        DisplayResult();
                        break;
                    }
                case RemoteDataResultTypes.Error:
                    {
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.GeneralError());
                        DisplayResult();
                        break;
                    }
                default:
                    DisplayResult(result.Items);
                    break;
            }
        }
        catch (Exception)
        {
            // Any exception from the fetch shows the not-available alert and falls back to the
            // placeholder.
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable());
            DisplayResult();
        }
        finally
        {
            // Runs on every path through the try, so the busy indicator is always cleared after
            // the fetch.
            CurrentPage.IsBusy = false;
        }
    }
    #endregion
}
