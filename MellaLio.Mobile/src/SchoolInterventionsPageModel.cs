/*
 * Loads the school's upcoming interventions on first appearance or on pull-to-refresh and keeps
 * them sorted in _remoteInterventions. DisplaySearch then copies the name matches into the bound
 * Interventions collection. Configuration, set by Init, supplies the label used in the title and
 * the placeholder, and it is passed on to the my-sign-ups and add-sign-ups pages. Failures show an
 * error popup and then an empty list, which the search turns into one placeholder entry. An
 * unauthorized result hands the page model to the registration service for a reset.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Controls.UserDialogs.Maui;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;

namespace MellaLio.Mobile;

/// <summary>
/// Page model for the upcoming interventions, with a name search over the loaded list. Init must
/// receive the AppConfigurationView, whose InterventionsLabel names the page and the placeholder.
/// </summary>
public class SchoolInterventionsPageModel : BasePageModel
{
    private readonly IRegistrationService _registrationService;
    private readonly ISchoolService _schoolService;

    /// <summary>
    /// All loaded interventions, in display order; the search filters this list.
    /// </summary>
    private List<InterventionView> _remoteInterventions;

    public SchoolInterventionsPageModel(ISchoolService schoolService, IRegistrationService registrationService)
    {
        _schoolService = schoolService;
        _registrationService = registrationService;

        RefreshCommand = new Command(async () =>
        {
            IsRefreshing = true;
            await ForceLoadData();
            IsRefreshing = false;
        });

        // The SearchText setter runs the same filter, so it applies on each edit as well as on an
        // explicit search.
        SearchCommand = new Command(DisplaySearch);

        // Both sign-up pages receive the same Configuration this page got from Init.
        MySignUpsCommand = new Command(() =>
        {
            CoreMethods.PushPageModel<MyInterventionSignUpsPageModel>(Configuration, false, true);
        });

        AddSignUpsCommand = new Command(() =>
        {
            CoreMethods.PushPageModel<InterventionUpcomingSignUpsPageModel>(Configuration, false, true);
        });
    }

    public AppConfigurationView Configuration
    {
        get;
        set
        {
            if (Equals(field, value))
                return;

            field = value;
            NotifyPropertyChanged(nameof(Configuration));
        }
    }

    public string PageTitle
    {
        get;
        set
        {
            if (string.Equals(field, value, StringComparison.Ordinal))
                return;

            field = value;
            NotifyPropertyChanged(nameof(PageTitle));
        }
    }

    public bool IsRefreshing
    {
        get;
        set
        {
            if (field == value)
                return;

            field = value;
            NotifyPropertyChanged(nameof(IsRefreshing));
        }
    }

    public bool ShowSearchBar
    {
        get;
        set
        {
            if (field == value)
                return;

            field = value;
            NotifyPropertyChanged(nameof(ShowSearchBar));
        }
    }

    public string SearchText
    {
        get;
        set
        {
            // The ordinal check treats a change of case as new text and runs the filter again,
            // even though the filter itself ignores case.
            if (string.Equals(field, value, StringComparison.Ordinal))
                return;

            field = value;
            NotifyPropertyChanged(nameof(SearchText));
            DisplaySearch();
        }
    } = string.Empty;

    public ObservableCollection<InterventionView> Interventions
    {
        get;
        set
        {
            if (Equals(field, value))
                return;

            field = value;
            NotifyPropertyChanged(nameof(Interventions));
        }
    }

    public InterventionView SelectedIntervention
    {
        get;
        set
        {
            if (Equals(field, value))
                return;

            field = value;
            NotifyPropertyChanged(nameof(SelectedIntervention));

            // The selection is cleared straight away so the same row can be tapped again; the
            // placeholder entry opens nothing.
            if (value != null)
            {
                field = null;
                NotifyPropertyChanged(nameof(SelectedIntervention));

                if (!value.IsDefault)
                    CoreMethods.PushPageModel<SchoolInterventionPageModel>(value, false, true);
            }
        }
    }

    public ICommand RefreshCommand
    {
        get;
        protected set
        {
            if (Equals(field, value))
                return;

            field = value;
            NotifyPropertyChanged(nameof(RefreshCommand));
        }
    }

    public ICommand SearchCommand
    {
        get;
        protected set
        {
            if (Equals(field, value))
                return;

            field = value;
            NotifyPropertyChanged(nameof(SearchCommand));
        }
    }

    public ICommand MySignUpsCommand
    {
        get;
        protected set
        {
            if (Equals(field, value))
                return;

            field = value;
            NotifyPropertyChanged(nameof(MySignUpsCommand));
        }
    }

    public ICommand AddSignUpsCommand
    {
        get;
        protected set
        {
            if (Equals(field, value))
                return;

            field = value;
            NotifyPropertyChanged(nameof(AddSignUpsCommand));
        }
    }

    public override void Init(object initData)
    {
        if (initData != null)
        {
            Configuration = (AppConfigurationView)initData;
            // With an InterventionsLabel of "Sessions", the title reads "Upcoming Sessions".
            PageTitle = $"Upcoming {Configuration.InterventionsLabel}";
        }
        else
        {
            // Without init data, the page pops itself and Configuration stays unset.
            CoreMethods.PopPageModel(false, true);
        }
    }

    /// <summary>
    /// The base call runs only after the awaited first load has finished.
    /// </summary>
    public override async void ViewIsAppearing()
    {
        // Loads on the first appearance only; later reloads come from RefreshCommand.
        if (!HasAppeared)
            await LoadData();

        base.ViewIsAppearing();
    }

    /// <summary>
    /// Keeps the interventions by date, time and name, and shows those that match the search. The
    /// search bar shows only for more than five.
    /// </summary>
    private void DisplayInterventions(List<InterventionView> interventions = null)
    {
        // StartDate is the first key, then StartTime, then Name. Null or empty input becomes an
        // empty list rather than null, so DisplaySearch goes on to show the placeholder.
        _remoteInterventions = interventions.IsNotNullOrEmpty()
            ? interventions.OrderBy(x => x.StartDate).ThenBy(x => x.StartTime).ThenBy(x => x.Name).ToList()
            : new List<InterventionView>();
        // The count uses the whole loaded list, not the filtered one. Six interventions show the
        // search bar, five hide it, and an empty result hides it.
        ShowSearchBar = _remoteInterventions.Count > 5;
        DisplaySearch();
    }

    /// <summary>
    /// Shows the loaded interventions whose name starts with the search text, or one placeholder
    /// entry when none does.
    /// </summary>
    private void DisplaySearch()
    {
        // Before the first load there is nothing to filter.
        if (_remoteInterventions == null)
            return;

        // Matches by name prefix, ignoring case. With SearchText "ma", "Math Help" and "math lab"
        // stay while "Extra Math" is dropped. Empty text keeps them all.
        var found = _remoteInterventions.Where(x => string.IsNullOrEmpty(SearchText) || x.Name.StartsWith(SearchText, StringComparison.OrdinalIgnoreCase)).ToList();
        // The placeholder lowercases the configured label, so "Sessions" gives "No upcoming
        // sessions".
        Interventions = found.Any()
            ? new ObservableCollection<InterventionView>(found)
            : new ObservableCollection<InterventionView> { new InterventionView { Name = $"No upcoming {Configuration.InterventionsLabel.ToLower()}", IsDefault = true } };
    }

    private async Task ForceLoadData()
    {
        // An offline refresh shows only a two-second toast and keeps the current list.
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

    private async Task LoadData()
    {
        if (Connectivity.NetworkAccess != NetworkAccess.Internet)
        {
            // When offline on load, the popup is followed by an empty list, so the placeholder
            // shows and the search bar hides.
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet(), true);
            DisplayInterventions();
            return;
        }

        try
        {
            // The finally block clears the busy flag on every path out of the try.
            CurrentPage.IsBusy = true;

            var result = await _schoolService.GetSchoolUpcomingInterventions();
            switch (result.Response)
            {
                case RemoteDataResultTypes.Unauthorized:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized(), true);
                    // The busy flag is cleared before the registration reset, and this branch
                    // leaves the list and the search bar as they were.
                    CurrentPage.IsBusy = false;
                    await _registrationService.ResetSchoolRegistration(this);
                    break;
                case RemoteDataResultTypes.AppUpdateRequired:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired(), true);
                    DisplayInterventions();
                    break;
                case RemoteDataResultTypes.Error:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable(), true);
                    DisplayInterventions();
                    break;
                default:
                    // Any other response, success included, shows result.Items. A null or empty
                    // list gives the placeholder and hides the search bar.
                    DisplayInterventions(result.Items);
                    break;
            }
        }
        catch (Exception)
        {
            // A thrown exception is handled the same way as an Error result.
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable(), true);
            DisplayInterventions();
        }
        finally
        {
            CurrentPage.IsBusy = false;
        }
    }
}
