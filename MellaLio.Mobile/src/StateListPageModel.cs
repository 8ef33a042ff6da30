/*
 * Lists the states or provinces for the CountryView passed in as init data, fetched with
 * GetRemoteStates using Country.Code. The page title is "Select Province" only for country code
 * "CA". Loading happens on each appearance until a state has been opened, and after that only
 * pull-to-refresh reloads. Tapping a real state pushes SchoolListPageModel with that StateView,
 * which becomes that page's State.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;

namespace MellaLio.Mobile;

public class StateListPageModel : BasePageModel
{
    private readonly IRegistrationService _registrationService;
    /// <summary>
    /// Set when a state is opened and never cleared, so returning from the school list keeps the
    /// current states without another network call.
    /// </summary>
    private bool _hasLoaded;
    public StateListPageModel(IRegistrationService registrationService)
    {
        _registrationService = registrationService;

        RefreshCommand = new Command(async () =>
        {
            IsRefreshing = true;

            await ForceLoadData();

            IsRefreshing = false;
        });

        // The "No states found" placeholder has IsDefault set, so tapping it does nothing.
        StateSelected = new Command<StateView>(state =>
        {
            if (state.IsDefault)
                return;

            _hasLoaded = true;
            CoreMethods.PushPageModel<SchoolListPageModel>(state);
        });
    }

    private bool _isRefreshing;

    public bool IsRefreshing
    {
        get => _isRefreshing;
        set
        {
            if (_isRefreshing == value)
                return;

            _isRefreshing = value;
            NotifyPropertyChanged();
        }
    }

    private string _pageTitle;

    public string PageTitle
    {
        get => _pageTitle;
        set
        {
            if (string.Equals(_pageTitle, value, StringComparison.Ordinal))
                return;

            _pageTitle = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    /// Starts non-null, so the title check in ViewIsAppearing has a Country to read. Init replaces
    /// it.
    /// </summary>
    private CountryView _country = new();

    public CountryView Country
    {
        get => _country;

        set
        {
            if (Equals(_country, value))
                return;

            _country = value;
            NotifyPropertyChanged();
        }
    }

    private ObservableCollection<StateView> _states;

    public ObservableCollection<StateView> States
    {
        get => _states;

        set
        {
            if (Equals(_states, value))
                return;

            _states = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    /// Any() throws on a null list. When Items is null, the exception is caught by LoadData's catch
    /// and shown as the NotAvailable popup. An empty list yields a single "No states found" entry.
    /// </summary>
    private void DisplayStates(IList<StateView>  states)
    {
        var remoteStates = new List<StateView>();

        if (states.Any())
        {
            remoteStates = states.ToList();
        }
        else
        {
            remoteStates.Add(new()
            {
                Name = "No states found",
                IsDefault = true
            });
        }

        States = new ObservableCollection<StateView>(remoteStates);
    }

    /// <summary>
    /// Non-null init data must be a CountryView, or the cast throws. Null gives an empty
    /// CountryView, so the title falls back to "Select State".
    /// </summary>
    public override void Init(object initData)
    {
        base.Init(initData);

        if (initData != null)
        {
            Country = (CountryView)initData;
        }
        else
        {
            Country = new CountryView();
        }
    }

    public override async void ViewIsAppearing()
    {
        if (IsRefreshing)
            return;

        // Recomputed on every appearance: code "CA" gives "Select Province", and any other code,
        // including null, gives "Select State".
        PageTitle = Country.Code == "CA" ? "Select Province" : "Select State";
        
        if (!_hasLoaded)
            await LoadData();
    }

    /// <summary>
    /// An offline refresh only shows the popup and keeps the current list. The initial load instead
    /// replaces it with the placeholder.
    /// </summary>
    private async Task ForceLoadData()
    {
        if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
        {
            await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.NoInternet(), true);
            return;
        }

        await LoadData();
    }

    private async Task LoadData()
    {
        // The page is filled with the "No states found" entry, so an offline first visit does not
        // show a blank list.
        if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
        {
            await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.NoInternet(), true);
            DisplayStates([]);
            return;
        }

        try
        {
            CurrentPage.IsBusy = true;
            var dataResult = await _registrationService.GetRemoteStates(Country.Code);

            // Only the default branch updates States. After a NoData or AppUpdateRequired popup,
            // the previous list stays on screen, and on a first load that means States is still
            // null.
            switch (dataResult.Response)
            {
                case RemoteDataResultTypes.NoData:
                    await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.NotAvailable(), true);
                    break;
                case RemoteDataResultTypes.AppUpdateRequired:
                    await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.AppUpdateRequired(), true);
                    break;
                default:
                    DisplayStates(dataResult.Items);
                    break;
            }
        }
        catch (Exception)
        {
            // Any exception, including the null Items case from DisplayStates, shows NotAvailable
            // and leaves States unchanged.
            await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.NotAvailable(), true);
        }
        finally
        {
            CurrentPage.IsBusy = false;
        }
    }

    private StateView _selectedState;
    public StateView SelectedState
    {
        get => _selectedState;

        // The selection is cleared right after it is announced, so the same state can be tapped
        // again on return. The captured value goes to StateSelected.
        set
        {
            if (Equals(_selectedState, value))
                return;

            _selectedState = value;
            NotifyPropertyChanged();

            if (value != null)
            {
                _selectedState = null;
                NotifyPropertyChanged();
                StateSelected.Execute(value);
            }
        }
    }

    private ICommand _refreshCommand;

    public ICommand RefreshCommand
    {
        get => _refreshCommand;
        set
        {
            if (Equals(_refreshCommand, value))
                return;

            _refreshCommand = value;
            NotifyPropertyChanged();
        }
    }

    private ICommand _stateSelected;

    public ICommand StateSelected
    {
        get => _stateSelected;
        protected set
        {
            if (Equals(_stateSelected, value))
                return;

            _stateSelected = value;
            NotifyPropertyChanged();
        }
    }
}
