/*
 * Shows the attendance records for one flex session in FlexSessionAttendance, newest arrival
 * first. The session summary comes in through Init, and its SessionCode selects the records
 * fetched from IPersonService. Unlike the event detail page, a load runs every time the view
 * appears, and RefreshCommand reloads on demand once connected. Error results show a popup or
 * reset registration without replacing the shown list.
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

public class MyFlexSessionAttendancePageModel : BasePageModel
{
    private readonly IPersonService _personService;
    private readonly IRegistrationService _registrationService;
    private bool _isRefreshing;
    private FlexSessionAttendeeSummaryView _attendeeSummary;
    private ObservableCollection<FlexSessionAttendeeView> _flexSessionAttendance;
    private ICommand _refreshCommand;


    public MyFlexSessionAttendancePageModel(
        IPersonService personService,
        IRegistrationService registrationService)
    {
        _personService = personService;
        _registrationService = registrationService;

        // IsRefreshing wraps the load and is cleared afterwards, also when the offline toast ends
        // ForceLoadData early.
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

    public FlexSessionAttendeeSummaryView AttendeeSummary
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

    public ObservableCollection<FlexSessionAttendeeView> FlexSessionAttendance
    {
        get => _flexSessionAttendance;

        set
        {
            if (Equals(_flexSessionAttendance, value))
                return;

            _flexSessionAttendance = value;
            NotifyPropertyChanged();
        }
    }

    public override void Init(object initData)
    {
        // A null argument gets an empty summary, so after Init AttendeeSummary is never null when
        // LoadData reads its SessionCode. An argument of any other type throws on the cast.
        if (initData != null)
            AttendeeSummary = (FlexSessionAttendeeSummaryView)initData;
        else
            AttendeeSummary = new FlexSessionAttendeeSummaryView();
    }

    private void DisplayAttendance(IEnumerable<FlexSessionAttendeeView> attendance)
    {
        // Orders by ArrivedDateLocal descending so the most recent arrival comes first; a null
        // sequence throws.
        var validAttendees = attendance.OrderByDescending(x => x.ArrivedDateLocal);

        FlexSessionAttendance = new ObservableCollection<FlexSessionAttendeeView>(validAttendees);
    }

    public override async void ViewIsAppearing()
    {
        // The fetch runs on every appearance, so returning to the page reloads the attendance.
        await LoadData();
    }

    private async Task ForceLoadData()
    {
        // A refresh while offline shows just a short toast and keeps the current list.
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
            // An offline load empties the list by displaying an empty sequence after the popup.
            DisplayAttendance(new List<FlexSessionAttendeeView>());
            return;
        }

        try
        {
            CurrentPage.IsBusy = true;

            // Requests attendance for the SessionCode of the summary set in Init.
            var allResults = await _personService.GetRemoteFlexSessionAttendance(AttendeeSummary.SessionCode);

            switch (allResults.Response)
            {
                case RemoteDataResultTypes.Unauthorized:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized());
                    // An unauthorized result resets the school registration through this page
                    // model and leaves the list as it is.
                    await _registrationService.ResetSchoolRegistration(this);
                    break;
                // These error results only show a popup, and the previously displayed attendance
                // stays in place.
                case RemoteDataResultTypes.AppUpdateRequired:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired());
                    break;
                case RemoteDataResultTypes.Error:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.GeneralError());
                    break;
                default:
                    {
                        // Any other result is treated as success and sorted into
                        // FlexSessionAttendance.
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
            // This runs after exceptions too, so the busy flag is cleared on every path through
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
