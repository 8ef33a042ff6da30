/*
 * Lists the schools for the state passed in as init data, fetched with
 * GetRemoteSchoolRegistrations using State.Code, and filters them in memory as the search text
 * changes. RemoteSchools holds the last non-empty fetch, and Schools holds what is shown. Every
 * search rebuilds Schools from RemoteSchools. Loading happens on each appearance until a school
 * has been opened, and after that only pull-to-refresh reloads. Tapping a school pushes
 * RegistrationPageModel, unless it is the placeholder or is not available, in which case a
 * NoAccess popup is shown instead.
 */
using System.Collections.ObjectModel;
using System.Web;
using System.Windows.Input;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;

namespace MellaLio.Mobile;

public class SchoolListPageModel : BasePageModel
{
    private readonly IRegistrationService _registrationService;
    /// <summary>
    /// Set only when a school page is pushed and never cleared. After that, returning to this page
    /// keeps the current list and search text, and only RefreshCommand reloads.
    /// </summary>
    private bool _hasLoaded;
    public SchoolListPageModel(IRegistrationService registrationService)
    {
        _registrationService = registrationService;

        RefreshCommand = new Command(async () =>
        {
            IsRefreshing = true;

            await ForceLoadData();

            IsRefreshing = false;
        });

        // Checks run in order: the placeholder is ignored silently, an unavailable school gets the
        // NoAccess popup, and only then is the page pushed with the school as its init data.
        SchoolSelected = new Command<SchoolRegistrationView>(async school =>
        {
            if (school.IsDefault)
                return;

            if (!school.IsAvailable)
            {
                await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.NoAccess(), true);
                return;
            }

            _hasLoaded = true;
            CoreMethods.PushPageModel<RegistrationPageModel>(school);
        });

        // The filter reads the current _searchText rather than a command parameter, which is why
        // SearchText can execute it with null.
        SearchCommand = new Command(() => DisplaySchools(_searchText));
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

    /// <summary>
    /// Turned on by the first non-empty fetch and never turned off in this class, so the bar stays
    /// visible even if a later load finds nothing.
    /// </summary>
    private bool _showSearchBar;
    public bool ShowSearchBar
    {
        get => _showSearchBar;
        set
        {
            if (_showSearchBar == value)
                return;

            _showSearchBar = value;
            NotifyPropertyChanged();
        }
    }

    private StateView _state;

    public StateView State
    {
        get => _state;

        set
        {
            if (Equals(_state, value))
                return;

            _state = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    /// The full, unfiltered source for searching. Init sets it to an empty list so that a search
    /// before any load has something to filter.
    /// </summary>
    private List<SchoolRegistrationView> _remoteSchools;
    public List<SchoolRegistrationView> RemoteSchools
    {
        get => _remoteSchools;

        set
        {
            if (Equals(_remoteSchools, value))
                return;

            _remoteSchools = value;
            NotifyPropertyChanged();
        }
    }

    private ObservableCollection<SchoolRegistrationView> _schools;
    public ObservableCollection<SchoolRegistrationView> Schools
    {
        get => _schools;

        set
        {
            if (Equals(_schools, value))
                return;

            _schools = value;
            NotifyPropertyChanged();
        }
    }

    private List<SchoolRegistrationView> DefaultList()
    {
        return new List<SchoolRegistrationView>
        {
            new()
            {
                SchoolName = "No schools found",
                IsDefault = true
            }
        };
    }
        
    /// <summary>
    /// A null or empty result shows the placeholder but leaves RemoteSchools as it was. After such
    /// a refresh, a later search filters the earlier list.
    /// </summary>
    private void DisplaySchools(List<SchoolRegistrationView> remoteSchools = null)
    {
        if (remoteSchools.IsNotNullOrEmpty())
        {
            RemoteSchools = remoteSchools;
            Schools = new ObservableCollection<SchoolRegistrationView>(remoteSchools);
            ShowSearchBar = true;
        }
        else
        {
            Schools = new ObservableCollection<SchoolRegistrationView>(DefaultList());
        }
    }

    /// <summary>
    /// Never null: the SearchText setter turns null into an empty string.
    /// </summary>
    private string _searchText = string.Empty;

    /// <summary>
    /// Empty text shows the whole RemoteSchools list, with no placeholder even when that list is
    /// empty. Otherwise the match is a case-insensitive substring match on SchoolName: "ridge"
    /// keeps "Oak Ridge" and "Ridgeview", and if no school matches, the placeholder is shown.
    /// </summary>
    private void DisplaySchools(string text)
    {
        if (text.IsNullOrEmpty())
            Schools = new ObservableCollection<SchoolRegistrationView>(RemoteSchools);
        else
        {
            var remoteSchools = RemoteSchools.Where(x => x.SchoolName.Contains(text, StringComparison.OrdinalIgnoreCase)).ToList();
            if (remoteSchools.Any())
                Schools = new ObservableCollection<SchoolRegistrationView>(remoteSchools);
            else
                Schools = new ObservableCollection<SchoolRegistrationView>(DefaultList());
        }
    }

    /// <summary>
    /// Non-null init data must be a StateView, or the cast throws. Null gives a fresh StateView,
    /// whose Code is then sent as is to GetRemoteSchoolRegistrations.
    /// </summary>
    public override void Init(object initData)
    {
        base.Init(initData);

        if (initData != null)
        {
            State = (StateView)initData;
        }
        else
        {
            State = new StateView();
        }

        RemoteSchools = [];
    }

    /// <summary>
    /// Skips loading while a pull-to-refresh is in progress, so appearing during a refresh does not
    /// start a second, overlapping load.
    /// </summary>
    public override async void ViewIsAppearing()
    {
        if (IsRefreshing)
            return;

        if (!_hasLoaded)
            await LoadData();
    }

    /// <summary>
    /// An offline refresh only shows the popup and keeps the list that is already shown, while
    /// LoadData also clears it.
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
        // The offline path empties RemoteSchools as well as showing the placeholder, so a search
        // afterwards finds nothing until a load succeeds.
        if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
        {
            await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.NoInternet(), true);
            RemoteSchools = [];
            DisplaySchools();
            return;
        }

        try
        {
            CurrentPage.IsBusy = true;
            var dataResult = await _registrationService.GetRemoteSchoolRegistrations(State.Code);

            // NoData and AppUpdateRequired show a popup but still fall through to DisplaySchools,
            // so whatever Items holds is shown, and a null or empty Items gives the placeholder.
            // Other responses show no popup.
            switch (dataResult.Response)
            {
                case RemoteDataResultTypes.NoData:
                    await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.NotAvailable(), true);
                    break;
                case RemoteDataResultTypes.AppUpdateRequired:
                    await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.AppUpdateRequired(), true);
                    break;
            }

            DisplaySchools(dataResult.Items);
        }
        catch (Exception)
        {
            // Only the popup is shown. Schools and RemoteSchools keep their previous values.
            await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.NotAvailable(), true);
        }
        finally
        {
            CurrentPage.IsBusy = false;
        }
    }

    public string SearchText
    {
        get => _searchText;

        set
        {
            // The comparison runs before null is replaced: when the text is already empty,
            // assigning null counts as a change, so it notifies and re-runs the filter with an
            // empty string.
            if (_searchText != value)
            {
                _searchText = value ?? string.Empty;
                NotifyPropertyChanged();
             
                // The search runs on every change of text, so the list filters as the user types,
                // without a separate submit step.
                if (SearchCommand.CanExecute(null))
                    SearchCommand.Execute(null);
            }
    }
}

    private SchoolRegistrationView _selectedSchool;
    public SchoolRegistrationView SelectedSchool
    {
        get => _selectedSchool;

        // The same clear-after-select pattern as the other list pages: the field is reset to null
        // and announced, so the selection clears and the same school can be tapped again. The
        // captured value then goes to SchoolSelected.
        set
        {
            if (Equals(_selectedSchool, value))
                return;

            _selectedSchool = value;
            NotifyPropertyChanged();

            if (value != null)
            {
                _selectedSchool = null;
                NotifyPropertyChanged();
                SchoolSelected.Execute(value);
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
        
    private ICommand _searchCommand;

    public ICommand SearchCommand
    {
        get => _searchCommand;
        protected set
        {
            if (Equals(_searchCommand, value))
                return;

            _searchCommand = value;
            NotifyPropertyChanged();
        }
    }

    private ICommand _schoolSelected;

    public ICommand SchoolSelected
    {
        get => _schoolSelected;
        protected set
        {
            if (Equals(_schoolSelected, value))
                return;

            _schoolSelected = value;
            NotifyPropertyChanged();
        }
    }
}
