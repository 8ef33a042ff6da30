/*
 * Shows the redemptions returned by the person service's GetRemoteRedemptions in a bindable list,
 * ordered by Received ascending and then by RedemptionDate descending. Data loads on the first
 * appearance, on pull-to-refresh, and again whenever a page pushed from here returns true through
 * ReverseInit, which also latches ShouldRefreshPoints for the back button. Most failed loads show
 * an error popup and replace the list with a single "No redemptions" placeholder, and the
 * Unauthorized response resets the school registration instead. Tapping a real item pushes
 * RedemptionPageModel with that item.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Controls.UserDialogs.Maui;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;

namespace MellaLio.Mobile;

public class MyRedemptionsPageModel : BasePageModel
{
    private readonly IRegistrationService _registrationService;
    private readonly IPersonService _personService;

    public MyRedemptionsPageModel(IPersonService personService, IRegistrationService registrationService)
    {
        _personService = personService;
        _registrationService = registrationService;

        // IsRefreshing is raised before the await and cleared after it, so the refresh indicator
        // stays up for the whole load; when offline, ForceLoadData returns at once and the
        // indicator drops straight away.
        RefreshCommand = new Command(async () =>
        {
            IsRefreshing = true;

            await ForceLoadData();

            IsRefreshing = false;
        });

        // The placeholder built by DefaultList carries IsDefault, so tapping "No redemptions" does
        // nothing; a real item becomes RedemptionPageModel's init data.
        RedemptionSelected = new Command<PersonRewardRedemptionView>(redemption =>
        {
            if (redemption.IsDefault)
                return;

            CoreMethods.PushPageModel<RedemptionPageModel>(redemption);
        });

        // ShouldRefreshPoints goes to the previous page's ReverseInit. It is true only if a page pushed
        // from here returned true.
        BackButtonCommand = new Command(() =>
        {
            CoreMethods.PopPageModel(data: ShouldRefreshPoints);
        });
    }

    private bool _isRefreshing;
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

    private ObservableCollection<PersonRewardRedemptionView> _redemptions;
    public ObservableCollection<PersonRewardRedemptionView> Redemptions
    {
        get => _redemptions;

        set
        {
            if (Equals(_redemptions, value))
                return;

            _redemptions = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    /// Builds a new one-item list on each call; its IsDefault flag is what the selection command
    /// checks to ignore taps.
    /// </summary>
    private List<PersonRewardRedemptionView> DefaultList()
    {
        return new List<PersonRewardRedemptionView>
        {
            new()
            {
                RewardName = "No redemptions",
                IsDefault = true
            }
        };
    }

    /// <summary>
    /// A null or empty list, including a call with no argument as on the error paths, shows the
    /// placeholder. Otherwise items are grouped by Received and, within each group, the latest
    /// RedemptionDate comes first.
    /// </summary>
    private void DisplayRedemptions(List<PersonRewardRedemptionView> redemptions = null)
    {
        if (redemptions.IsNotNullOrEmpty())
        {
            // A new collection is assigned rather than the old one being cleared, so the setter
            // raises one PropertyChanged and the list rebinds once.
            Redemptions = new ObservableCollection<PersonRewardRedemptionView>(redemptions
                .OrderBy(x=>x.Received)
                .ThenByDescending(x=>x.RedemptionDate));
        }
        else
        {
            Redemptions = new ObservableCollection<PersonRewardRedemptionView>(DefaultList());
        }
    }

    /// <summary>
    /// Starts false and is only ever set to true in this class, so once a child page asks for a
    /// refresh, every later back navigation passes true.
    /// </summary>
    private bool _shouldRefreshPoints;

    private bool ShouldRefreshPoints
    {
        get => _shouldRefreshPoints;
        set
        {
            if (_shouldRefreshPoints == value)
                return;

            _shouldRefreshPoints = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    /// Only a boolean true triggers a reload. False, null or any other type is ignored, and the
    /// flag is left as it was.
    /// </summary>
    public override async void ReverseInit(object data)
    {
        if (data is bool refreshPoints && refreshPoints)
        {
            ShouldRefreshPoints = true;
            await LoadData();
        }
    }
        
    /// <summary>
    /// The load is awaited before the base call, so anything the base does on appearing runs after
    /// the list is filled.
    /// </summary>
    public override async void ViewIsAppearing()
    {
        if (!HasAppeared)
            await LoadData();
        
        base.ViewIsAppearing();
    }

    /// <summary>
    /// Unlike LoadData, an offline refresh shows a two-second toast and leaves the current list
    /// untouched, instead of showing a popup and the placeholder.
    /// </summary>
    private async Task ForceLoadData()
    {
        if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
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
        // The no-connection path in LoadData swaps the list for the placeholder, so a page opened
        // offline shows "No redemptions" rather than an empty list.
        if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
        {
            await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.NoInternet(), true);
            DisplayRedemptions();
            return;
        }

        try
        {
            // IsBusy is set inside the try, so the finally clears it on every exit, including
            // exceptions.
            CurrentPage.IsBusy = true;
            var dataResult = await _personService.GetRemoteRedemptions();

            switch (dataResult.Response)
            {
                // The list is not updated here. After the popup, the registration service is
                // handed this page model to reset the school registration.
                case RemoteDataResultTypes.Unauthorized:
                    await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.Unauthorized(), true);
                    await _registrationService.ResetSchoolRegistration(this);
                    break;
                case RemoteDataResultTypes.AppUpdateRequired:
                    await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.AppUpdateRequired(), true);
                    DisplayRedemptions();
                    break;
                case RemoteDataResultTypes.Error:
                    await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.GeneralError(), true);
                    DisplayRedemptions();
                    break;
                // Any response not listed above goes here. A null or empty Items still ends up as
                // the placeholder through DisplayRedemptions.
                default:
                    DisplayRedemptions(dataResult.Items);
                    break;
            }
        }
        catch (Exception)
        {
            // An exception from the service call or from any popup above lands here and ends with
            // the NotAvailable popup and the placeholder.
            await PopupExtension.PushPopupPageModel<ErrorAlertPageModel>(CoreMethods, ErrorMessages.NotAvailable(), true);
            DisplayRedemptions();
        }
        finally
        {
            CurrentPage.IsBusy = false;
        }
    }

    private PersonRewardRedemptionView _selectedRedemption;
    public PersonRewardRedemptionView SelectedRedemption
    {
        get => _selectedRedemption;

        // Once a value is stored and announced, it is set back to null and announced again, so the
        // list's selection clears and the same item can be tapped twice in a row. The captured
        // value, not the field, is passed to RedemptionSelected.
        set
        {
            if (Equals(_selectedRedemption, value))
                return;

            _selectedRedemption = value;
            NotifyPropertyChanged();

            if (value != null)
            {
                _selectedRedemption = null;
                NotifyPropertyChanged();
                RedemptionSelected.Execute(value);
            }
        }
    }

    private ICommand _refreshCommand;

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

    private ICommand _redemptionSelected;
    public ICommand RedemptionSelected
    {
        get => _redemptionSelected;
        protected set
        {
            if (Equals(_redemptionSelected, value))
                return;

            _redemptionSelected = value;
            NotifyPropertyChanged();
        }
    }

    private ICommand _cancelRedemptionCommand;
    public ICommand CancelRedemptionCommand
    {
       get => _cancelRedemptionCommand;
       
       protected set
       {
           if (Equals(_cancelRedemptionCommand, value))
               return;

           _cancelRedemptionCommand = value;
           NotifyPropertyChanged();
       }
    }

    private ICommand _backButtonCommand;
    public ICommand BackButtonCommand
    {
        get => _backButtonCommand;
        set
        {
            if (Equals(_backButtonCommand, value))
                return;

            _backButtonCommand = value;
            NotifyPropertyChanged();
        }
    }
}
