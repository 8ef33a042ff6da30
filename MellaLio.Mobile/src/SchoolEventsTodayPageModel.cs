/*
 * Loads today's school events on first appearance or on pull-to-refresh and puts them straight
 * into the bound Events collection. Unlike the upcoming list, it keeps no copy and has no search.
 * Error, app-update and exception paths show a popup and then a single placeholder entry. An
 * unauthorized result hands the page model to the registration service for a reset. A button
 * command opens the upcoming events page.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Controls.UserDialogs.Maui;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;

namespace MellaLio.Mobile;

/// <summary>
/// Page model for today's school events. A tap opens the event; the button opens the upcoming
/// events.
/// </summary>
public class SchoolEventsTodayPageModel : BasePageModel
{
    private readonly IRegistrationService _registrationService;
    private readonly ISchoolService _schoolService;

    public SchoolEventsTodayPageModel(ISchoolService schoolService, IRegistrationService registrationService)
    {
        _schoolService = schoolService;
        _registrationService = registrationService;

        // The refresh indicator stays on until ForceLoadData returns, including any error popup it
        // awaits.
        RefreshCommand = new Command(async () =>
        {
            IsRefreshing = true;
            await ForceLoadData();
            IsRefreshing = false;
        });

        // No init data is passed, because the upcoming events page loads its own list on first
        // appearance.
        UpcomingEventsCommand = new Command(() =>
        {
            CoreMethods.PushPageModel<SchoolEventsPageModel>();
        });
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

    public ICommand UpcomingEventsCommand
    {
        get;
        protected set
        {
            if (Equals(field, value))
                return;

            field = value;
            NotifyPropertyChanged(nameof(UpcomingEventsCommand));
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
    /// Shows the events by start time, or one placeholder entry when there are none.
    /// </summary>
    private void DisplayEvents(List<EventView> events = null)
    {
        // Events are ordered by StartTime, then Name, with no date key, and each call replaces
        // Events outright. Null or an empty list gives the "No events today" placeholder.
        Events = events.IsNotNullOrEmpty()
            ? new ObservableCollection<EventView>(events.OrderBy(x => x.StartTime).ThenBy(x => x.Name))
            : new ObservableCollection<EventView> { new EventView { Name = "No events today", IsDefault = true } };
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
            // When offline on load, the popup is followed by the placeholder, so the page is not
            // left blank.
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet(), true);
            DisplayEvents();
            return;
        }

        try
        {
            // The finally block clears the busy flag on every path out of the try.
            CurrentPage.IsBusy = true;

            var result = await _schoolService.GetSchoolEventsToday();
            switch (result.Response)
            {
                case RemoteDataResultTypes.Unauthorized:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized(), true);
                    // The busy flag is cleared before the registration reset, and this branch
                    // leaves Events unchanged.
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
                    // Any other response, success included, shows result.Items.
                    DisplayEvents(result.Items);
                    break;
            }
        }
        catch (Exception)
        {
            // A thrown exception ends the same way as an Error result: a popup, then the
            // placeholder.
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable(), true);
            DisplayEvents();
        }
        finally
        {
            CurrentPage.IsBusy = false;
        }
    }
}
