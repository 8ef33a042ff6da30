/*
 * Lists the person's event attendance summaries grouped by school year and opens the detail page
 * for a tapped event. LoadData fetches the summaries on first appearance and again through
 * RefreshCommand. DisplayEvents then sorts and groups them into EventsGrouped and sets ShowEvents
 * and ShowDefault so the view shows either the groups or the default view. A selection goes
 * through SelectedEvent, which clears itself before running EventSelected, and EventSelected
 * pushes MyEventPageModel with the chosen summary as its init data.
 */
using System.Collections.ObjectModel;
using System.Net;
using System.Windows.Input;
using AutoMapper;
using CommunityToolkit.Maui.Extensions;
using Controls.UserDialogs.Maui;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;
using Mopups.Services;
using Microsoft.Maui.Networking;

namespace MellaLio.Mobile;

public class MyEventsPageModel : BasePageModel
{
    private readonly IPersonService _personService;
    private readonly IRegistrationService _registrationService;


    private bool _isRefreshing;
    private ObservableCollection<Grouping<string, EventAttendeeSummaryView>> _eventsGrouped;
    private bool _showEvents;
    private bool _showDefault;

    private EventAttendeeSummaryView _selectedEvent;

    private ICommand _refreshCommand;
    private ICommand _eventSelected;

    public MyEventsPageModel(
        IPersonService personService,
        IRegistrationService registrationService)
    {
        _personService = personService;
        _registrationService = registrationService;

        // IsRefreshing brackets the load, so the bound refresh indicator stops afterwards,
        // including after the offline toast.
        RefreshCommand = new Command(async () =>
        {
            IsRefreshing = true;
            await ForceLoadData();
            IsRefreshing = false;
        });

        EventSelected = new Command<EventAttendeeSummaryView>(thisEvent =>
        {
            // Entries flagged IsDefault do not navigate.
            if (thisEvent.IsDefault)
                return;

            // The summary becomes the init data of MyEventPageModel, whose Init casts it back to
            // EventAttendeeSummaryView.
            CoreMethods.PushPageModel<MyEventPageModel>(thisEvent);
        });
    }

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

    public ObservableCollection<Grouping<string, EventAttendeeSummaryView>> EventsGrouped
    {
        get => _eventsGrouped;
        set
        {
            if (Equals(_eventsGrouped, value))
                return;

            _eventsGrouped = value;
            NotifyPropertyChanged();
        }
    }

    public bool ShowEvents
    {
        get => _showEvents;
        set
        {
            if (_showEvents == value)
                return;

            _showEvents = value;
            NotifyPropertyChanged();
        }
    }

    public bool ShowDefault
    {
        get => _showDefault;
        set
        {
            if (_showDefault == value)
                return;

            _showDefault = value;
            NotifyPropertyChanged();
        }
    }

    public override async void ViewIsAppearing()
    {
        // Data is loaded only while HasAppeared is false, and the base ViewIsAppearing runs after
        // the awaited load completes.
        if (!HasAppeared)
            await LoadData();

        base.ViewIsAppearing();
    }

    private void DisplayEvents(List<EventAttendeeSummaryView> events = null)
    {
        // When the helper reports items, new groups replace EventsGrouped and the events view is
        // shown. Otherwise only the two flags change, so EventsGrouped keeps any groups from an
        // earlier load behind the default view.
        if (events.IsNotNullOrEmpty())
        {
            // Sorting comes before grouping, and GroupBy keeps the order in which keys first
            // appear and the order within each group. As a result, groups run from the highest
            // school year name down, and each group lists its newest EventDate first. Keys are
            // upper-cased, so names that differ only in case, such as Spring and spring, merge
            // into one group keyed SPRING. A null year name throws when the collection is built,
            // inside the caller's try.
            var queryEvents = events
                .OrderByDescending(x => x.EventSchoolYearName)
                .ThenByDescending(x => x.EventDate)
                .GroupBy(eventList => eventList.EventSchoolYearName.ToUpper())
                .Select(eventGroup => new Grouping<string, EventAttendeeSummaryView>(eventGroup.Key, eventGroup));

            EventsGrouped = new ObservableCollection<Grouping<string, EventAttendeeSummaryView>>(queryEvents);

            ShowEvents = true;
            ShowDefault = false;
        }
        else
        {
            ShowEvents = false;
            ShowDefault = true;
        }
    }

    public EventAttendeeSummaryView SelectedEvent
    {
        get => _selectedEvent;
        set
        {
            if (Equals(_selectedEvent, value))
                return;

            _selectedEvent = value;
            NotifyPropertyChanged();

            // Since the UI selects the item first, then it sends a call to the setter,
            // it may receive an scrolling event from the UI that may cause a crash due to the
            // collection being updated during scroll operation (on Android at least), so it
            // needs to clear the Current Selection and notify the UI about that change first
            // before actually executing the selection.

            if (value != null)
            {
                _selectedEvent = null;
                NotifyPropertyChanged();

                // value still refers to the tapped item even though the backing field was just
                // cleared, so the command receives the real selection.
                EventSelected.Execute(value);
            }
        }
    }

    private async Task ForceLoadData()
    {
        // A refresh while offline shows only a short toast and leaves the current groups and flags
        // untouched.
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
            // An offline load shows the no-internet popup and switches to the default view.
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet());
            DisplayEvents();
            return;
        }

        try
        {
            // IsBusy is set inside the try, so the finally block clears it on success, on error
            // results and on exceptions alike.
            CurrentPage.IsBusy = true;

            var allResults = await _personService.GetRemoteEventSummary();

            switch (allResults.Response)
            {
                case RemoteDataResultTypes.Unauthorized:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized());
                    // An unauthorized result resets the school registration through this page
                    // model and leaves the shown groups and flags unchanged.
                    await _registrationService.ResetSchoolRegistration(this);
                    break;
                case RemoteDataResultTypes.AppUpdateRequired:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired());
                    DisplayEvents();
                    break;
                case RemoteDataResultTypes.Error:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.GeneralError());
                    DisplayEvents();
                    break;
                default:
                    {
                        // Any other result type counts as success, and its Items are grouped by
                        // DisplayEvents.
                        DisplayEvents(allResults.Items);
                        break;
                    }
            }
        }
        catch (Exception)
        {
            // Exceptions, including ones thrown while grouping, show the not-available popup and
            // switch to the default view.
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable());

            DisplayEvents();
        }
        finally
        {
            CurrentPage.IsBusy = false;
        }
    }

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

    public ICommand EventSelected
    {
        get => _eventSelected;
        // The setter is protected, so bound views can read the command but only this class or a
        // subclass can replace it.
        protected set
        {
            if (Equals(_eventSelected, value))
                return;

            _eventSelected = value;
            NotifyPropertyChanged();
        }
    }
}
