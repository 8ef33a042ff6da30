/*
 * Lists the attendance records of one intervention for the signed-in person, with the newest
 * arrival first. Init stores the InterventionAttendeeSummaryView passed in, and its
 * InterventionCode drives the request that LoadData makes through IPersonService. Loading on
 * appearance happens only for repeating interventions. RefreshCommand reloads through
 * ForceLoadData, which checks connectivity first.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Controls.UserDialogs.Maui;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;
using Microsoft.Maui.Networking;

namespace MellaLio.Mobile;

public class MyInterventionAttendancePageModel : BasePageModel
{
    private readonly IRegistrationService _registrationService;
    private readonly IPersonService _personService;
    private bool _isRefreshing;
    private InterventionAttendeeSummaryView _attendeeSummary;
    private ObservableCollection<InterventionAttendeeView> _interventionAttendance;
    private ICommand _refreshCommand;

    /// <summary>
    /// Sorts by ArrivedDateLocal descending, so a later arrival is listed above an earlier one, and
    /// replaces the whole collection with the sorted result.
    /// </summary>
    private void DisplayAttendance(IEnumerable<InterventionAttendeeView> attendance)
    {
        var results = attendance.OrderByDescending(x => x.ArrivedDateLocal);
        InterventionAttendance = new ObservableCollection<InterventionAttendeeView>(results);
    }

    /// <summary>
    /// When offline, a manual refresh only shows a two-second toast and leaves the list as it is.
    /// </summary>
    private async Task ForceLoadData()
    {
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
            await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.NoInternet());
            // When a load happens offline, the popup is followed by an empty list rather than a
            // placeholder row.
            DisplayAttendance(new List<InterventionAttendeeView>());
            return;
        }

        try
        {
            // IsBusy is cleared in finally on every exit, including the returns inside the switch
            // and the catch.
            CurrentPage.IsBusy = true;
            var result =
                await _personService.GetRemoteInterventionAttendance(AttendeeSummary.InterventionCode);
            switch (result.Response)
            {
                case RemoteDataResultTypes.Unauthorized:
                    await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.Unauthorized());
                    await _registrationService.ResetSchoolRegistration(this);
                    return;
                // On the update and error responses only the popup is shown, and the existing list
                // is not replaced.
                case RemoteDataResultTypes.AppUpdateRequired:
                    await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods,
                        ErrorMessages.AppUpdateRequired());
                    return;
                case RemoteDataResultTypes.Error:
                    await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.GeneralError());
                    return;
                default:
                    DisplayAttendance(result.Items);
                    break;
            }
        }
        catch (Exception e)
        {
            // An exception ends the load with no popup and no change to the list; the finally
            // block still clears IsBusy.
            return;
        }
        finally
        {
            CurrentPage.IsBusy = false;
        }
    }

    public MyInterventionAttendancePageModel(IPersonService personService, IRegistrationService registrationService)
    {
        _personService = personService;
        _registrationService = registrationService;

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
            if (_isRefreshing == value) return;
            _isRefreshing = value;
            NotifyPropertyChanged();
        }
    }

    public InterventionAttendeeSummaryView AttendeeSummary
    {
        get => _attendeeSummary;
        set
        {
            if (Equals(_attendeeSummary, value)) return;
            _attendeeSummary = value;
            NotifyPropertyChanged();
        }
    }

    public ObservableCollection<InterventionAttendeeView> InterventionAttendance
    {
        get => _interventionAttendance;
        set
        {
            if (Equals(_interventionAttendance, value)) return;
            _interventionAttendance = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    /// A null init value is replaced by an empty summary, so AttendeeSummary is not null when
    /// ViewIsAppearing reads it.
    /// </summary>
    public override void Init(object initData)
    {
        if (initData != null)
            AttendeeSummary = (InterventionAttendeeSummaryView)initData;
        else
            AttendeeSummary = new InterventionAttendeeSummaryView();
    }

    /// <summary>
    /// Data is requested only for repeating interventions; otherwise InterventionAttendance keeps
    /// whatever it already held.
    /// </summary>
    public override async void ViewIsAppearing()
    {
        if (AttendeeSummary.InterventionIsRepeating) await LoadData();
    }

    public ICommand RefreshCommand
    {
        get => _refreshCommand;
        set
        {
            if (Equals(_refreshCommand, value)) return;
            _refreshCommand = value;
            NotifyPropertyChanged();
        }
    }
}
