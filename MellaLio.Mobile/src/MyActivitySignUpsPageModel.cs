/*
 * Lists the person's activity sign-ups sorted by activity name, with a single placeholder row when
 * there are none or loading fails. LoadData checks connectivity, marks the page busy, calls the
 * person service and passes the items, or nothing, to DisplaySignUps. Cancelling starts with
 * CancelSignUpCommand, which checks AllowCancel and opens a cancel popup with this page model and
 * the sign-up. ReverseInit then handles data sent back to this page model: an Alert is shown, a
 * sign-up is cancelled through CancelSignUp, and anything else reloads. Data loads only before the
 * first appearance and on pull-to-refresh.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;
using Mopups.Services;
using Network = Microsoft.Maui.Networking.Connectivity;
using NetworkAccess = Microsoft.Maui.Networking.NetworkAccess;
using UserDialogs = Controls.UserDialogs.Maui.UserDialogs;
using ToastConfig = Controls.UserDialogs.Maui.ToastConfig;

namespace MellaLio.Mobile;

public class MyActivitySignUpsPageModel : BasePageModel
{
    readonly IRegistrationService _registrationService;
    readonly IPersonService _personService;
    bool _isRefreshing;
    ObservableCollection<ActivitySignUpView> _signUps;
    ICommand _refreshCommand;
    ICommand _cancelSignUpCommand;

    /// <summary>
    /// Builds a new one-entry list flagged IsDefault, named "No sign ups", so the bound list gets a
    /// single row instead of none.
    /// </summary>
    List<ActivitySignUpView> DefaultList()
    {
        return new List<ActivitySignUpView>
        {
            new()
            {
                Activity = new ActivityView { Name = "No sign ups" },
                IsDefault = true
            }
        };
    }

    /// <summary>
    /// Null or empty input, including every error path, replaces the list with the placeholder;
    /// otherwise sign-ups are ordered ascending by Activity.Name.
    /// </summary>
    void DisplaySignUps(List<ActivitySignUpView> signUps = null)
    {
        if (signUps.IsNotNullOrEmpty())
        {
            var signUpsFinal = signUps
                .OrderBy(x => x.Activity.Name);
            SignUps = new ObservableCollection<ActivitySignUpView>(signUpsFinal);
        }
        else
        {
            SignUps = new ObservableCollection<ActivitySignUpView>(DefaultList());
        }
    }

    async Task ForceLoadData()
    {
        if (Network.NetworkAccess != NetworkAccess.Internet)
        {
            UserDialogs.Instance.ShowToast(new ToastConfig
                { Message = "No Internet connection available", Duration = TimeSpan.FromSeconds(2)});
            return;
        }
        
        await LoadData();
    }

    async Task LoadData()
    {
        if (Network.NetworkAccess != NetworkAccess.Internet)
        {
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet());
            DisplaySignUps();
        }
        else
        {
            try
            {
                CurrentPage.IsBusy = true;
                var result = await _personService.GetRemoteActivitySignUps();

                switch (result.Response)
                {
                    // Unauthorized leaves SignUps unchanged while the registration is reset.
                    case RemoteDataResultTypes.Unauthorized:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized());
                        await _registrationService.ResetSchoolRegistration(this);
                        break;
                    case RemoteDataResultTypes.AppUpdateRequired:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired());
                        DisplaySignUps();
                        break;
                    case RemoteDataResultTypes.Error:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.GeneralError());
                        DisplaySignUps();
                        break;
                    // Any other result type passes result.Items to DisplaySignUps.
                    default:
                        DisplaySignUps(result.Items);
                        break;
                }
            }
            catch (Exception)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable());
                DisplaySignUps();
            }
            finally
            {
                CurrentPage.IsBusy = false;
            }
        }
    }

    /// <summary>
    /// Offline shows the no-internet popup and returns without reloading. Only Success reloads the
    /// list; any other result shows the not-cancelled popup and leaves the list as it was.
    /// </summary>
    async Task CancelSignUp(ActivitySignUpView signUp)
    {
        if (Network.NetworkAccess != NetworkAccess.Internet)
        {
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet());
            return;
        }
        
        CurrentPage.IsBusy = true;
        var result = await _personService.CancelActivitySignUp(signUp.Id);
        CurrentPage.IsBusy = false;
        if (result == RemoteDataResultTypes.Success)
        {
            // LoadData sets and clears the busy flag again around its own remote call.
            await LoadData();
        }
        else
        {
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.SignUpNotCancelled());
        }
    }

    public MyActivitySignUpsPageModel(
        IPersonService personService,
        IRegistrationService registrationService)
    {
        _personService = personService;
        _registrationService = registrationService;
        RefreshCommand = new Command(async () =>
        {
            IsRefreshing = true;
            await ForceLoadData();
            IsRefreshing = false;
        });
        // Sign-ups with AllowCancel false get the cannot-cancel popup instead of the cancel popup.
        CancelSignUpCommand = new Command<ActivitySignUpView>(async signUp =>
        {
            if (signUp.AllowCancel)
            {
                await CoreMethods.PushPopupPageModel<CancelActivitySignUpPageModel>(this, signUp);
            }
            else
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.CannotCancelSignUp());
            }
        });
    }

    #region Properties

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

    public ObservableCollection<ActivitySignUpView> SignUps
    {
        get => _signUps;
        set
        {
            if (Equals(_signUps, value)) return;
            _signUps = value;
            NotifyPropertyChanged();
        }
    }
    
    /// <summary>
    /// Matched in order, so an Alert is shown and a sign-up is cancelled, while null or any other
    /// value falls to the default and reloads.
    /// </summary>
    public override async void ReverseInit(object data)
    {
        switch (data)
        {
            case Alert alertData:
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(alertData);
                break;
            case ActivitySignUpView signUpData:
                await CancelSignUp(signUpData);
                break;
            default:
                await LoadData();
                break;
        }
    }

    #endregion

    #region Methods

    public override async void ViewIsAppearing()
    {
        // Later appearances keep the previously loaded list; ReverseInit and refresh are the other
        // ways it is reloaded.
        if (!HasAppeared)
        {
            await LoadData();
        }
        base.ViewIsAppearing();
    }

    #endregion

    #region Commands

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

    public ICommand CancelSignUpCommand
    {
        get => _cancelSignUpCommand;
        protected set
        {
            if (Equals(_cancelSignUpCommand, value)) return;
            _cancelSignUpCommand = value;
            NotifyPropertyChanged();
        }
    }

    #endregion
}
