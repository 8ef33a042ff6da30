/*
 * Fetches the person's activities and shows them grouped by school year, or a default view when
 * there are none. LoadData checks connectivity, marks the page busy, calls the person service and
 * hands the items, or nothing on failure, to DisplayActivities, which flips ShowActivities and
 * ShowDefault. Unauthorized resets the school registration instead. Data loads only before the
 * page first appears; afterwards only pull-to-refresh reloads, and it shows a short toast when
 * offline. SignUpsCommand opens the sign-ups page.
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

public class MyActivitiesPageModel : BasePageModel
{
    readonly IRegistrationService _registrationService;
    readonly IPersonService _personService;
    bool _isRefreshing;
    ObservableCollection<Grouping<string, ActivityView>> _activitiesGrouped;
    bool _showActivities;
    bool _showDefault;
    ICommand _refreshCommand;
    ICommand _signUpsCommand;

    /// <summary>
    /// With no activities only ShowDefault is true. ShowActivities and ShowDefault are never both
    /// true, and ActivitiesGrouped keeps its previous groups on the empty path.
    /// </summary>
    void DisplayActivities(List<ActivityView> activities = null)
    {
        // Sorted by school year name descending, then by activity name. GroupBy keeps first-seen
        // order, so names "2022-23" and "2023-24" give the "2023-24" group first, each holding its
        // activities by name. The key is upper-cased, so years differing only in case share one
        // group.
        if (activities.IsNotNullOrEmpty())
        {
            var activitiesGrouped = activities
                .OrderByDescending(activity => activity.SchoolYear.Name)
                .ThenBy(activity => activity.Name)
                .GroupBy(activity => activity.SchoolYear.Name.ToUpper())
                .Select(activityGroup => new Grouping<string, ActivityView>(activityGroup.Key, activityGroup));

            ActivitiesGrouped = new ObservableCollection<Grouping<string, ActivityView>>(activitiesGrouped);
            // Each branch clears its other flag first, so between the two notifications both flags
            // are false rather than both true.
            ShowDefault = false;
            ShowActivities = true;
        }
        else
        {
            ShowActivities = false;
            ShowDefault = true;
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
            DisplayActivities();
        }
        else
        {
            try
            {
                CurrentPage.IsBusy = true;
                var result = await _personService.GetRemoteActivities();

                // Unauthorized skips DisplayActivities, leaving the flags and groups as they were.
                switch (result.Response)
                {
                    case RemoteDataResultTypes.Unauthorized:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized());
                        await _registrationService.ResetSchoolRegistration(this);
                        break;
                    case RemoteDataResultTypes.AppUpdateRequired:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired());
                        DisplayActivities();
                        break;
                    case RemoteDataResultTypes.Error:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.GeneralError());
                        DisplayActivities();
                        break;
                    // Any other result type passes result.Items on; a null or empty list takes the
                    // default path.
                    default:
                        DisplayActivities(result.Items);
                        break;
                }
            }
            catch (Exception)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable());
                DisplayActivities();
            }
            finally
            {
                // Cleared in finally so the busy state ends even when the service or a popup
                // throws.
                CurrentPage.IsBusy = false;
            }
        }
    }

    public MyActivitiesPageModel(
        IPersonService personService,
        IRegistrationService registrationService)
    {
        _personService = personService;
        _registrationService = registrationService;
        // The indicator stays on until ForceLoadData finishes, including the offline toast path.
        RefreshCommand = new Command(async () =>
        {
            IsRefreshing = true;
            await ForceLoadData();
            IsRefreshing = false;
        });
        // Opens the sign-ups page with no init data.
        SignUpsCommand = new Command(() =>
        {
            CoreMethods.PushPageModel<MyActivitySignUpsPageModel>();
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

    public ObservableCollection<Grouping<string, ActivityView>> ActivitiesGrouped
    {
        get => _activitiesGrouped;
        set
        {
            if (Equals(_activitiesGrouped, value)) return;
            _activitiesGrouped = value;
            NotifyPropertyChanged();
        }
    }

    public bool ShowActivities
    {
        get => _showActivities;
        set
        {
            if (_showActivities == value) return;
            _showActivities = value;
            NotifyPropertyChanged();
        }
    }

    public bool ShowDefault
    {
        get => _showDefault;
        set
        {
            if (_showDefault == value) return;
            _showDefault = value;
            NotifyPropertyChanged();
        }
    }

    #endregion

    #region Methods

    public override async void ViewIsAppearing()
    {
        // HasAppeared comes from the base class; later appearances keep the previously loaded
        // groups.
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

    public ICommand SignUpsCommand
    {
        get => _signUpsCommand;
        protected set
        {
            if (Equals(_signUpsCommand, value)) return;
            _signUpsCommand = value;
            NotifyPropertyChanged();
        }
    }

    #endregion
}
