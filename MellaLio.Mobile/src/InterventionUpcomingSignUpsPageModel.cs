/*
 * Loads the person's upcoming intervention sign-up data and exposes it as bindable dates, times
 * and a closed flag. LoadData checks connectivity, marks the page busy, calls the person service
 * and routes each result type through DisplayResult. Error paths show a popup and fall back to a
 * single placeholder date, while Unauthorized resets the school registration and leaves the lists
 * alone. Init needs a configuration object or pops the page, data reloads on every appearance, and
 * pull-to-refresh shows a short toast instead of a popup when offline. Picking a date is forwarded
 * to the date page only when that entry has a date.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Models.Enums;
using MellaLio.Mobile.Services;
using Mopups.Services;
using Network = Microsoft.Maui.Networking.Connectivity;
using NetworkAccess = Microsoft.Maui.Networking.NetworkAccess;
using UserDialogs = Controls.UserDialogs.Maui.UserDialogs;
using ToastConfig = Controls.UserDialogs.Maui.ToastConfig;

namespace MellaLio.Mobile;

public class InterventionUpcomingSignUpsPageModel : BasePageModel
{
    readonly IRegistrationService _registrationService;
    readonly IPersonService _personService;
    bool _isRefreshing;
    bool _isSignUpClosed;
    ObservableCollection<InterventionSignUpDateView> _dates;
    ObservableCollection<InterventionSignUpTimeView> _times;
    AppConfigurationView _configuration;
    InterventionSignUpDateView _selectedDate;
    ICommand _refreshCommand;
    ICommand _dateSelected;

    /// <summary>
    /// With a result, Times is rebuilt sorted ascending by Day (empty when HasTimes is false) and
    /// Dates is copied in the given order. With the default null, IsSignUpClosed drops to false and
    /// Dates becomes one default-constructed entry, while Times keeps whatever it held before.
    /// </summary>
    void DisplayResult(InterventionUpcomingSignUpView result = null)
    {
        if (result.IsNotNull())
        {
            IsSignUpClosed = result.IsSignUpClosed;
            Times = result.HasTimes
                ? new ObservableCollection<InterventionSignUpTimeView>(
                    result.Times.OrderBy(x => x.Day))
                : new ObservableCollection<InterventionSignUpTimeView>(new List<InterventionSignUpTimeView>());
            Dates = new ObservableCollection<InterventionSignUpDateView>(result.DateDisplays);
        }
        else
        {
            IsSignUpClosed = false;
            Dates = new ObservableCollection<InterventionSignUpDateView>(new List<InterventionSignUpDateView>
                { new() });
        }
    }

    /// <summary>
    /// Used only by the refresh command; offline it shows a two-second toast and returns without
    /// touching the lists, whereas LoadData shows an error popup and resets the display.
    /// </summary>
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
            DisplayResult();
        }
        else
        {
            try
            {
                // The busy flag is set before the remote call and cleared in finally, so it is
                // reset even when the service or an awaited popup throws.
                CurrentPage.IsBusy = true;
                var result = await _personService.GetRemoteUpcomingInterventionSignUp();

                switch (result.Response)
                {
                    // This case does not call DisplayResult, so the current dates and times stay
                    // on screen while the registration is reset with this page model passed in.
                    case RemoteDataResultTypes.Unauthorized:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized());
                        await _registrationService.ResetSchoolRegistration(this);
                        break;
                    case RemoteDataResultTypes.AppUpdateRequired:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired());
                        DisplayResult();
                        break;
                    case RemoteDataResultTypes.Error:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.GeneralError());
                        DisplayResult();
                        break;
                    // Covers every other result type; result.Item goes straight to DisplayResult,
                    // which takes its placeholder path when IsNotNull fails.
                    default:
                        DisplayResult(result.Item);
                        break;
                }
            }
            catch (Exception)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable());
                DisplayResult();
            }
            finally
            {
                CurrentPage.IsBusy = false;
            }
        }
    }

    public InterventionUpcomingSignUpsPageModel(
        IPersonService personService,
        IRegistrationService registrationService)
    {
        _personService = personService;
        _registrationService = registrationService;
        // IsRefreshing wraps the awaited reload so the refresh indicator stays on until the load,
        // or the offline toast, has finished.
        RefreshCommand = new Command(async () =>
        {
            IsRefreshing = true;
            await ForceLoadData();
            IsRefreshing = false;
        });
        // Entries whose HasDate is false, such as the placeholder, are ignored; others are passed
        // as init data to the date page.
        DateSelected = new Command<InterventionSignUpDateView>(date =>
        {
            if (!date.HasDate)
            {
                return;
            }
            CoreMethods.PushPageModel<InterventionSignUpDatePageModel>(date);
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

    public bool IsSignUpClosed
    {
        get => _isSignUpClosed;
        set
        {
            if (_isSignUpClosed == value) return;
            _isSignUpClosed = value;
            NotifyPropertyChanged();
        }
    }


    public ObservableCollection<InterventionSignUpDateView> Dates
    {
        get => _dates;
        set
        {
            if (Equals(_dates, value)) return;
            _dates = value;
            NotifyPropertyChanged();
        }
    }
    
    public ObservableCollection<InterventionSignUpTimeView> Times
    {
        get => _times;
        set
        {
            if (Equals(_times, value)) return;
            _times = value;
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

    #endregion

    #region Methods

    /// <summary>
    /// A non-null initData is cast to AppConfigurationView, so any other type throws here; null
    /// pops this page right away.
    /// </summary>
    public override void Init(object initData)
    {
        if (initData != null)
        {
            Configuration = (AppConfigurationView)initData;
        }
        else
        {
            CoreMethods.PopPageModel();
        }
    }

    /// <summary>
    /// Reloads on every appearance, not just the first, and calls the base only after the load has
    /// completed.
    /// </summary>
    public override async void ViewIsAppearing()
    {
        await LoadData();
        base.ViewIsAppearing();
    }

    /// <summary>
    /// Works as a one-shot trigger: a non-null value is stored and notified, then the field is
    /// reset to null and notified again so the list shows no selection, and DateSelected runs with
    /// the chosen value. Assigning null only stores and notifies.
    /// </summary>
    public InterventionSignUpDateView SelectedDate
    {
        get => _selectedDate;
        set
        {
            if (Equals(_selectedDate, value)) return;
            _selectedDate = value;
            NotifyPropertyChanged();
            if (value != null)
            {
                _selectedDate = null;
                NotifyPropertyChanged();
                DateSelected.Execute(value);
            }
        }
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

    public ICommand DateSelected
    {
        get => _dateSelected;
        protected set
        {
            if (Equals(_dateSelected, value)) return;
            _dateSelected = value;
            NotifyPropertyChanged();
        }
    }

    #endregion
}
