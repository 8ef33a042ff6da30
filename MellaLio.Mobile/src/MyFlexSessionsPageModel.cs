/*
 * Presents a per-session attendance summary for the signed-in person and links to attendance
 * details, the person's sign-ups and the sign-up date picker. LoadData sets the page title from
 * the configuration and fetches the summary from IPersonService. It then shows the summary sorted
 * by session name, or an error popup followed by a one-row placeholder. Init must supply the
 * AppConfigurationView before the view appears, because LoadData reads its label and two commands
 * forward it. The data loads only while the page has not yet appeared. Later reloads come from
 * RefreshCommand, which goes through ForceLoadData's connectivity check.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Controls.UserDialogs.Maui;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;
using Microsoft.Maui.Networking;

namespace MellaLio.Mobile;

public class MyFlexSessionsPageModel : BasePageModel
{
    private readonly IRegistrationService _registrationService;
    private readonly IPersonService _personService;
    private bool _isRefreshing;
    private string _pageTitle;
    private ObservableCollection<FlexSessionAttendeeSummaryView> _flexSessionsSummary;
    private AppConfigurationView _configuration;
    private FlexSessionAttendeeSummaryView _selectedSummary;
    private ICommand _refreshCommand;
    private ICommand _mySignUpsCommand;
    private ICommand _addSignUpsCommand;
    private ICommand _summarySelected;

    /// <summary>
    /// A single IsDefault row is shown when there is no data; SummarySelected skips it.
    /// </summary>
    private List<FlexSessionAttendeeSummaryView> DefaultList()
    {
        return new List<FlexSessionAttendeeSummaryView>
        {
            new()
            {
                SessionName = "No attendance data",
                IsDefault = true
            }
        };
    }

    /// <summary>
    /// Null or empty input gives the placeholder row. Otherwise a new collection is built in
    /// SessionName order and assigned as a whole, so the setter raises one property change.
    /// </summary>
    private void DisplaySessions(List<FlexSessionAttendeeSummaryView> sessions = null)
    {
        if (sessions.IsNotNullOrEmpty())
            FlexSessionsSummary = new ObservableCollection<FlexSessionAttendeeSummaryView>(
                sessions!.OrderBy(x => x.SessionName));
        else FlexSessionsSummary = new ObservableCollection<FlexSessionAttendeeSummaryView>(DefaultList());
    }

    /// <summary>
    /// When offline, a manual refresh only shows a two-second toast and keeps the current summary
    /// and title; LoadData is reached only with an Internet connection.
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
        // The title is set before the connectivity check, so it is filled in even offline; with a
        // FlexSessionsLabel of "Flex Sessions" it becomes "My Flex Sessions".
        PageTitle = $"My {Configuration.FlexSessionsLabel}";
        if (Connectivity.NetworkAccess != NetworkAccess.Internet)
        {
            await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.NoInternet());
            DisplaySessions();
            return;
        }

        try
        {
            // IsBusy is cleared again in finally, including after the early returns in the switch
            // and after a caught exception.
            CurrentPage.IsBusy = true;
            var result = await _personService.GetRemoteFlexSessionSummary();
            switch (result.Response)
            {
                // An unauthorized response leaves the displayed summary unchanged and resets the
                // school registration after the popup.
                case RemoteDataResultTypes.Unauthorized:
                    await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.Unauthorized());
                    await _registrationService.ResetSchoolRegistration(this);
                    return;
                case RemoteDataResultTypes.AppUpdateRequired:
                    await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.AppUpdateRequired());
                    DisplaySessions();
                    return;
                case RemoteDataResultTypes.Error:
                    await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.GeneralError());
                    DisplaySessions();
                    return;
                default:
                    DisplaySessions(result.Items);
                    break;
            }
        }
        catch (Exception e)
        {
            await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.NotAvailable());
            DisplaySessions();
        }
        finally
        {
            CurrentPage.IsBusy = false;
        }
    }

    public MyFlexSessionsPageModel(IPersonService personService, IRegistrationService registrationService)
    {
        _personService = personService;
        _registrationService = registrationService;

        // IsRefreshing brackets the whole reload, including the offline toast path.
        RefreshCommand = new Command(async () =>
        {
            IsRefreshing = true;
            await ForceLoadData();
            IsRefreshing = false;
        });

        // Both navigation commands pass on the same Configuration object that was received in
        // Init.
        MySignUpsCommand = new Command(() =>
        {
            CoreMethods.PushPageModel<MyFlexSessionSignUpsPageModel>(Configuration);
        });

        AddSignUpsCommand = new Command(() =>
        {
            CoreMethods.PushPageModel<FlexSessionsSignUpDatesPageModel>(Configuration);
        });

        SummarySelected = new Command<FlexSessionAttendeeSummaryView>(session =>
        {
            // Taps on the placeholder row do nothing; real rows open their attendance page with
            // the summary item as init data.
            if (session.IsDefault) return;
            CoreMethods.PushPageModel<MyFlexSessionAttendancePageModel>(session);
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

    public string PageTitle
    {
        get => _pageTitle;
        set
        {
            if (string.Equals(_pageTitle, value, StringComparison.Ordinal)) return;
            _pageTitle = value;
            NotifyPropertyChanged();
        }
    }

    public ObservableCollection<FlexSessionAttendeeSummaryView> FlexSessionsSummary
    {
        get => _flexSessionsSummary;
        set
        {
            if (Equals(_flexSessionsSummary, value)) return;
            _flexSessionsSummary = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    /// No init data closes the page; any other object is cast to AppConfigurationView and throws if
    /// it is another type.
    /// </summary>
    public override void Init(object initData)
    {
        if (initData != null)
            Configuration = (AppConfigurationView)initData;
        else CoreMethods.PopPageModel();
    }

    /// <summary>
    /// Loads only while the base class's HasAppeared is false; this check runs before
    /// base.ViewIsAppearing is called.
    /// </summary>
    public override async void ViewIsAppearing()
    {
        if (!HasAppeared) await LoadData();
        base.ViewIsAppearing();
    }

    public AppConfigurationView Configuration
    {
        get => _configuration;
        set
        {
            if (Equals(_configuration, value)) return;
            _configuration = value;
            NotifyPropertyChanged();
        }
    }

    public FlexSessionAttendeeSummaryView SelectedSummary
    {
        get => _selectedSummary;
        set
        {
            if (Equals(_selectedSummary, value)) return;
            _selectedSummary = value;
            NotifyPropertyChanged();
            // A real selection is cleared right away and announced a second time, so no row stays
            // selected and the same summary can be chosen again; the command then runs with the
            // saved value.
            if (value == null) return;
            _selectedSummary = null;
            NotifyPropertyChanged();
            SummarySelected.Execute(value);
        }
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

    public ICommand MySignUpsCommand
    {
        get => _mySignUpsCommand;
        protected set
        {
            if (Equals(_mySignUpsCommand, value)) return;
            _mySignUpsCommand = value;
            NotifyPropertyChanged();
        }
    }

    public ICommand AddSignUpsCommand
    {
        get => _addSignUpsCommand;
        protected set
        {
            if (Equals(_addSignUpsCommand, value)) return;
            _addSignUpsCommand = value;
            NotifyPropertyChanged();
        }
    }

    public ICommand SummarySelected
    {
        get => _summarySelected;
        protected set
        {
            if (Equals(_summarySelected, value)) return;
            _summarySelected = value;
            NotifyPropertyChanged();
        }
    }
}
