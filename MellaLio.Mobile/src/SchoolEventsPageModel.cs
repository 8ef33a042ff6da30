/*
 * Loads the school's upcoming events on first appearance or on pull-to-refresh and keeps them
 * sorted in _remoteEvents. DisplaySearch then copies the matching ones into the bound Events
 * collection, so the list always reflects SearchText. Being offline, an error result, an
 * app-update demand or an exception each shows an error popup and then passes an empty list, which
 * the search turns into one placeholder entry. An unauthorized result instead hands the page model
 * to the registration service for a reset. Refresh checks the connection before loading, so an
 * offline refresh shows only a toast and keeps the current list.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Controls.UserDialogs.Maui;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;

namespace MellaLio.Mobile;

/// <summary>
/// Page model for the upcoming school events, with a name search over the loaded list. A tap
/// opens the event.
/// </summary>
public class SchoolEventsPageModel : BasePageModel
{
    private readonly IRegistrationService _registrationService;
    private readonly ISchoolService _schoolService;

    public SchoolEventsPageModel(ISchoolService schoolService, IRegistrationService registrationService)
    {
        _schoolService = schoolService;
        _registrationService = registrationService;

        // IsRefreshing stays true for the whole load, including any error popup awaited inside it.
        // It is cleared once ForceLoadData returns.
        RefreshCommand = new Command(async () =>
        {
            IsRefreshing = true;
            await ForceLoadData();
            IsRefreshing = false;
        });

        // The SearchText setter runs the same filter, so it applies on each edit as well as on an
        // explicit search.
        SearchCommand = new Command(DisplaySearch);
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

    public ObservableCollection<EventView> Events
    {
        get;
        set
        {
            if (Equals(field, value))
                return;

            field = value;
            NotifyPropertyChanged(nameof(Events));
        }
    }

    public EventView SelectedEvent
    {
        get;
        set
        {
            if (Equals(field, value))
                return;

            field = value;
            NotifyPropertyChanged(nameof(SelectedEvent));

            // The selection is cleared straight away so the same row can be tapped again; the
            // placeholder entry opens nothing.
            if (value != null)
            {
                field = null;
                NotifyPropertyChanged(nameof(SelectedEvent));

                if (!value.IsDefault)
                    CoreMethods.PushPageModel<SchoolEventPageModel>(value, false, true);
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

    /// <summary>
    /// All loaded events, in display order; the search filters this list.
    /// </summary>
    private List<EventView> _remoteEvents;

    /// <summary>
    /// Shows the loaded events whose name starts with the search text, or one placeholder entry
    /// when none does.
    /// </summary>
    private void DisplaySearch()
    {
        // Before the first load there is nothing to filter.
        if (_remoteEvents == null)
            return;

        // Matches by name prefix, ignoring case. With SearchText "ba", "Band Concert" and
        // "basketball game" stay while "Spring Ball" is dropped. Empty text keeps every event.
        var found = _remoteEvents.Where(x => string.IsNullOrEmpty(SearchText) || x.Name.StartsWith(SearchText, StringComparison.OrdinalIgnoreCase)).ToList();
        // A new collection is built each time, so the Events setter raises one change notification
        // per search.
        Events = found.Any()
            ? new ObservableCollection<EventView>(found)
            : new ObservableCollection<EventView> { new EventView { Name = "No upcoming events", IsDefault = true } };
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
    /// Keeps the events by date, time and name, and shows those that match the search.
    /// </summary>
    private void DisplayEvents(List<EventView> events = null)
    {
        // Date is the first key, then start time, then name, so two events on one date at the same
        // time fall in name order. Null or empty input becomes an empty list rather than null,
        // which lets DisplaySearch show the placeholder instead of returning early.
        _remoteEvents = events.IsNotNullOrEmpty()
            ? events.OrderBy(x => x.Date).ThenBy(x => x.StartTime).ThenBy(x => x.Name).ToList()
            : new List<EventView>();
        DisplaySearch();
    }

    private async Task ForceLoadData()
    {
        // An offline refresh shows a two-second toast instead of LoadData's popup and leaves the
        // list as it was.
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
        // When offline on load, the popup is followed by an empty list, so the page shows the
        // placeholder rather than nothing.
        if (Connectivity.NetworkAccess != NetworkAccess.Internet)
        {
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet(), true);
            DisplayEvents();
            return;
        }

        try
        {
            // The finally block clears the busy flag on every path out of the try.
            CurrentPage.IsBusy = true;

            var result = await _schoolService.GetSchoolUpcomingEvents();
            switch (result.Response)
            {
                case RemoteDataResultTypes.Unauthorized:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized(), true);
                    // The busy flag is cleared before the registration reset, and this branch
                    // leaves the event list as it was.
                    CurrentPage.IsBusy = false;
                    await _registrationService.ResetSchoolRegistration(this);
                    break;
                case RemoteDataResultTypes.AppUpdateRequired:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired(), true);
                    DisplayEvents();
                    break;
                case RemoteDataResultTypes.Error:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable(), true);
                    DisplayEvents();
                    break;
                default:
                    // Any other response, success included, shows result.Items. A null or empty
                    // list gives the placeholder.
                    DisplayEvents(result.Items);
                    break;
            }
        }
        catch (Exception)
        {
            // A thrown exception is handled the same way as an Error result.
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable(), true);
            DisplayEvents();
        }
        finally
        {
            CurrentPage.IsBusy = false;
        }
    }
}
