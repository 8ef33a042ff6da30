/*
 * Shows the person's upcoming flex session sign-ups as a bindable list and routes taps on them to
 * a detail page. LoadData fetches the sign-ups and the can-sign-up flag from IPersonService. It
 * then either shows the sign-ups sorted or shows an error popup followed by a one-row placeholder.
 * It runs each time the view appears, and the refresh command reaches it through ForceLoadData.
 * Init must receive the AppConfigurationView, which the add command passes on. A selection goes
 * through SelectedSignUp to the SignUpSelected command, which sends the item, stamped with
 * ValidSignUpTime, to the next page.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Controls.UserDialogs.Maui;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;
using Microsoft.Maui.Networking;

namespace MellaLio.Mobile;

public class MyFlexSessionSignUpsPageModel : BasePageModel
{
    private readonly IRegistrationService _registrationService;
    private readonly IPersonService _personService;
    private bool _isRefreshing;
    private bool _validSignUpTime;
    private ObservableCollection<FlexSessionPersonSignUpView> _signUps;
    private AppConfigurationView _configuration;
    private FlexSessionPersonSignUpView _selectedSignUp;
    private ICommand _refreshCommand;
    private ICommand _addSignUpsCommand;
    private ICommand _signUpSelected;

    /// <summary>
    /// Builds a one-item list whose entry has IsDefault set, so an empty result still shows a row
    /// with a message; SignUpSelected ignores taps on that row.
    /// </summary>
    private List<FlexSessionPersonSignUpView> DefaultList()
    {
        return new List<FlexSessionPersonSignUpView>
        {
            new()
            {
                SessionName = "No upcoming sign ups",
                IsDefault = true
            }
        };
    }

    /// <summary>
    /// With no argument, or a null or empty list, the placeholder row is shown. Otherwise items are
    /// ordered by SignUpDate, then SessionTrackName, then SessionName: two sign-ups on the same
    /// date in tracks B and A show A first, and within one track they sort by session name.
    /// </summary>
    private void DisplayFlexSessions(List<FlexSessionPersonSignUpView> signUps = null)
    {
        if (signUps.IsNotNullOrEmpty())
            SignUps = new ObservableCollection<FlexSessionPersonSignUpView>(
                signUps!.OrderBy(x => x.SignUpDate)
                    .ThenBy(x => x.SessionTrackName)
                    .ThenBy(x => x.SessionName));
        else SignUps = new ObservableCollection<FlexSessionPersonSignUpView>(DefaultList());
    }

    /// <summary>
    /// Used by the refresh command. When offline it shows a two-second toast and returns, leaving
    /// the current list in place, so LoadData's popup-and-placeholder path is not reached.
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
            DisplayFlexSessions();
            return;
        }

        try
        {
            // IsBusy is cleared in finally, so it resets after every return inside the switch and
            // after a caught exception.
            CurrentPage.IsBusy = true;
            var result = await _personService.GetRemoteFlexSesionUpcomingPersonSignUps();
            var valid = await _personService.CanSignUp();
            // The flag is stored before the response type is checked, so it is updated even when
            // the sign-up request reports an error or Unauthorized.
            ValidSignUpTime = valid.Item;
            switch (result.Response)
            {
                // On Unauthorized the displayed list is left as it was and the school registration
                // is reset after the popup closes.
                case RemoteDataResultTypes.Unauthorized:
                    await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.Unauthorized());
                    await _registrationService.ResetSchoolRegistration(this);
                    return;
                case RemoteDataResultTypes.AppUpdateRequired:
                    await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.AppUpdateRequired());
                    DisplayFlexSessions();
                    return;
                case RemoteDataResultTypes.Error:
                    await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.GeneralError());
                    DisplayFlexSessions();
                    return;
                default:
                    DisplayFlexSessions(result.Items);
                    break;
            }
        }
        catch (Exception e)
        {
            await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.NotAvailable());
            DisplayFlexSessions();
        }
        finally
        {
            CurrentPage.IsBusy = false;
        }
    }

    public MyFlexSessionSignUpsPageModel(IPersonService personService, IRegistrationService registrationService)
    {
        _personService = personService;
        _registrationService = registrationService;

        // IsRefreshing stays true for the whole reload and goes false once ForceLoadData finishes,
        // whichever path it took.
        RefreshCommand = new Command(async () =>
        {
            IsRefreshing = true;
            await ForceLoadData();
            IsRefreshing = false;
        });

        AddSignUpsCommand = new Command(() =>
        {
            CoreMethods.PushPageModel<FlexSessionsSignUpDatesPageModel>(Configuration);
        });

        SignUpSelected = new Command<FlexSessionPersonSignUpView>(signUp =>
        {
            // The placeholder row from DefaultList is not a real sign-up, so it leads nowhere.
            if (signUp.IsDefault) return;
            // Copies the page's current sign-up window flag onto the item so the detail page
            // receives it together with the sign-up.
            signUp.IsValidSignUpTime = ValidSignUpTime;
            CoreMethods.PushPageModel<FlexSessionSignUpPageModel>(signUp);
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

    public bool ValidSignUpTime
    {
        get => _validSignUpTime;
        set
        {
            if (_validSignUpTime == value) return;
            _validSignUpTime = value;
            NotifyPropertyChanged();
        }
    }

    public ObservableCollection<FlexSessionPersonSignUpView> SignUps
    {
        get => _signUps;
        set
        {
            if (Equals(_signUps, value)) return;
            _signUps = value;
            NotifyPropertyChanged();
        }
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

    /// <summary>
    /// Without init data the page pops itself; any other object is cast to AppConfigurationView,
    /// and the cast throws if it is another type.
    /// </summary>
    public override void Init(object initData)
    {
        if (initData != null)
            Configuration = (AppConfigurationView)initData;
        else CoreMethods.PopPageModel();
    }

    /// <summary>
    /// Reloads every time the view appears, not only the first time, and calls the base handler
    /// only after the load has finished.
    /// </summary>
    public override async void ViewIsAppearing()
    {
        await LoadData();
        base.ViewIsAppearing();
    }

    public FlexSessionPersonSignUpView SelectedSignUp
    {
        get => _selectedSignUp;
        set
        {
            if (Equals(_selectedSignUp, value)) return;
            _selectedSignUp = value;
            NotifyPropertyChanged();
            // After a non-null selection the field is set back to null and the change is announced
            // again. This leaves no row selected, and tapping the same item later passes the
            // Equals check and fires the command again.
            if (value == null) return;
            _selectedSignUp = null;
            NotifyPropertyChanged();
            SignUpSelected.Execute(value);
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

    public ICommand SignUpSelected
    {
        get => _signUpSelected;
        protected set
        {
            if (Equals(_signUpSelected, value)) return;
            _signUpSelected = value;
            NotifyPropertyChanged();
        }
    }
}
