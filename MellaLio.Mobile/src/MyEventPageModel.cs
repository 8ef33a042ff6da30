/*
 * Shows the attendance records for one event in EventAttendance, sorted by arrival time. The event
 * summary arrives through Init, and its EventCode selects the records fetched from IPersonService.
 * Appearing triggers a load only for repeating events, while RefreshCommand loads for any event
 * once connected. Result types other than success either show an error popup or reset
 * registration, and they leave the current list unchanged.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using AutoMapper;
using CommunityToolkit.Maui.Extensions;
using Controls.UserDialogs.Maui;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;
using Microsoft.Maui.Networking;

namespace MellaLio.Mobile;

public class MyEventPageModel : BasePageModel
{
    private readonly IPersonService _personService;
    private readonly IRegistrationService _registrationService;
    private bool _isRefreshing;
    private EventAttendeeSummaryView _attendeeSummary;
    private ObservableCollection<EventAttendeeView> _eventAttendance;
    private ICommand _refreshCommand;

    public MyEventPageModel(
        IPersonService personService,
        IRegistrationService registrationService
    )
    {
        _personService = personService;
        _registrationService = registrationService;

        // IsRefreshing is raised around the load and cleared afterwards, including when
        // ForceLoadData returns early offline.
        RefreshCommand = new Command(async () =>
        {
            IsRefreshing = true;
            await ForceLoadData();
            IsRefreshing = false;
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

    public EventAttendeeSummaryView AttendeeSummary
    {
        get => _attendeeSummary;

        set
        {
            if (Equals(_attendeeSummary, value))
                return;

            _attendeeSummary = value;
            NotifyPropertyChanged();
        }
    }

    public ObservableCollection<EventAttendeeView> EventAttendance
    {
        get => _eventAttendance;

        set
        {
            if (Equals(_eventAttendance, value))
                return;

            _eventAttendance = value;
            NotifyPropertyChanged();
        }
    }

    public override void Init(object initData)
    {
        // The summary is the object passed when this page model is pushed, as MyEventsPageModel
        // does with the tapped event. A null argument gets an empty summary, so later reads of
        // EventIsRepeating and EventCode have an object to use. An argument of another type throws
        // on the cast.
        if (initData != null)
            AttendeeSummary = (EventAttendeeSummaryView)initData;
        else
            AttendeeSummary = new EventAttendeeSummaryView();
    }

    private void DisplayAttendance(IEnumerable<EventAttendeeView> attendance)
    {
        // Orders the latest ArrivedDateLocal first; a null sequence throws.
        var validAttendees = attendance.OrderByDescending(x => x.ArrivedDateLocal);

        EventAttendance = new ObservableCollection<EventAttendeeView>(validAttendees);
    }

    public override async void ViewIsAppearing()
    {
        // For a non-repeating event nothing is fetched when the page appears, so EventAttendance
        // keeps whatever was set before, which starts out null.
        if (AttendeeSummary.EventIsRepeating)
            await LoadData();
    }

    private async Task ForceLoadData()
    {
        // A refresh while offline shows only a brief toast and keeps the shown attendance.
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
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet());
            // An offline load clears the list by displaying an empty sequence.
            DisplayAttendance(new List<EventAttendeeView>());
            return;
        }

        try
        {
            CurrentPage.IsBusy = true;

            // The EventCode from the summary set in Init decides which event's attendance is
            // requested.
            var allResults = await _personService.GetRemoteEventAttendance(AttendeeSummary.EventCode);

            switch (allResults.Response)
            {
                case RemoteDataResultTypes.Unauthorized:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized());
                    await _registrationService.ResetSchoolRegistration(this);
                    break;
                // Unlike the class and events pages, these error results do not replace the list,
                // so previously shown attendance stays visible behind the popup.
                case RemoteDataResultTypes.AppUpdateRequired:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired());
                    break;
                case RemoteDataResultTypes.Error:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.GeneralError());
                    break;
                default:
                    {
                        // Any other result is treated as success, and its Items are sorted into
                        // EventAttendance.
                        DisplayAttendance(allResults.Items);
                        break;
                    }
            }
        }
        catch (Exception)
        {
        }
        finally
        {
            // This also runs after an exception, so the busy flag is cleared on every path through
            // the try.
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
}
