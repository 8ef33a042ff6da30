/*
 * Shows the user's school discounts as a list. LoadData fetches them through IPersonService and
 * sorts them by SortOrderNumber. It falls back to a one-item placeholder list when there are none,
 * when the device is offline, or when the service reports an error or a required update.
 * Unauthorized instead resets the school registration. Pull-to-refresh reuses LoadData behind an
 * offline toast, and BackCommand pops this page. Selecting a real discount pushes
 * SchoolDiscountPageModel, while the placeholder is ignored.
 */
using System.Collections.ObjectModel;
using MellaLio.Mobile.Services;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using System.Windows.Input;
using MauiCommand = Microsoft.Maui.Controls.Command;
using MauiCommandT = Microsoft.Maui.Controls.Command<MellaLio.Mobile.Models.SchoolDiscountView>;
using UXDivers.Mirimex;
using Microsoft.Maui.Networking;
using Controls.UserDialogs.Maui;
using Microsoft.Maui.ApplicationModel;

namespace MellaLio.Mobile;

public class SchoolDiscountsPageModel : BasePageModel
{
    private readonly IPersonService _personService;
    private readonly IRegistrationService _registrationService;
    
    public SchoolDiscountsPageModel(IPersonService personService, IRegistrationService registrationService)
    {
        _personService = personService;
        _registrationService = registrationService;

        RefreshCommand = new MauiCommand(async () =>
        {
            IsRefreshing = true;
            await ForceLoadData();
            IsRefreshing = false;
        });

        BackCommand = new MauiCommand(() => { CoreMethods.PopPageModel(modal: false, animate: true); });

        DiscountSelected = new MauiCommandT(discount =>
        {
            // The placeholder from DefaultList carries IsDefault, so tapping it does nothing. Real
            // discounts are pushed as init data, not modal and animated.
            if (discount.IsDefault)
                return;

            CoreMethods.PushPageModel<SchoolDiscountPageModel>(discount, modal: false, animate: true);
        });
    }

    /// <summary>
    /// Returns a new list on each call, holding one placeholder item with a fixed name and
    /// IsDefault set. The view shows it in place of an empty list, and DiscountSelected refuses to
    /// open it.
    /// </summary>
    private List<SchoolDiscountView> DefaultList()
    {
        return new List<SchoolDiscountView>
        {
            new()
            {
                Name = "No discounts available",
                IsDefault = true
            }
        };
    }

    private void DisplayDiscounts(List<SchoolDiscountView> discounts = null)
    {
        // Sorts ascending by SortOrderNumber with a stable sort, so equal numbers keep the
        // service's order: for example, inputs numbered 3, 1, 3 come out as 1 and then the two 3s
        // in their original order. Null or empty input replaces the collection with the
        // placeholder list.
        if (discounts.IsNotNullOrEmpty())
            Discounts = new ObservableCollection<SchoolDiscountView>(discounts.OrderBy(x => x.SortOrderNumber));
        else
            Discounts = new ObservableCollection<SchoolDiscountView>(DefaultList());
    }

    #region Load Data

    private async Task ForceLoadData()
    {
        // When offline, a refresh only shows a two-second toast and keeps the current list.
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
            // When offline, the initial load shows the NoInternet popup and then the placeholder
            // list.
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet());
            DisplayDiscounts();
            return;
        }

        try
        {
            CurrentPage.IsBusy = true;

            var result = await _personService.GetRemotePersonDiscounts();

            switch (result.Response)
            {
                case RemoteDataResultTypes.Unauthorized:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized());
                    // IsBusy is cleared before the registration reset is awaited, so the busy
                    // indicator is not shown during the reset; finally sets it to false again.
                    CurrentPage.IsBusy = false;
                    await _registrationService.ResetSchoolRegistration(this);
                    break;
                case RemoteDataResultTypes.AppUpdateRequired:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired());
                    DisplayDiscounts();
                    break;
                case RemoteDataResultTypes.Error:
                    // A service Error shows the same NotAvailable message as an exception does.
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable());
                    DisplayDiscounts();
                    break;
                // Success and any unlisted response land here; null or empty Items yields the
                // placeholder.
                default:
                    DisplayDiscounts(result.Items);
                    break;
            }
        }
        catch (Exception e)
        {
            // Discounts keeps its previous value, since nothing replaces it with the placeholder
            // on this path.
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable());
        }
        finally
        {
            CurrentPage.IsBusy = false;
        }
    }

    #endregion

    #region Properties

    private bool _isRefreshing;

    public bool IsRefreshing
    {
        get => _isRefreshing;
        set
        {
            if (_isRefreshing == value)
                return;

            _isRefreshing = value;

            NotifyPropertyChanged(nameof(IsRefreshing));
        }
    }

    private ObservableCollection<SchoolDiscountView> discounts;

    public ObservableCollection<SchoolDiscountView> Discounts
    {
        get => discounts;
        set
        {
            if (Equals(discounts, value))
                return;

            discounts = value;

            NotifyPropertyChanged(nameof(Discounts));
        }
    }

    #endregion

    #region Lifecycle

    public override async void ViewIsAppearing()
    {
        // Loads only while HasAppeared is false, and finishes the load before the base call. As
        // async void, it cannot be awaited by its caller.
        if (!HasAppeared)
            await LoadData();

        base.ViewIsAppearing();
    }

    public override void ViewIsDisappearing()
    {
        base.ViewIsDisappearing();
    }

    #endregion

    #region Interaction

    private SchoolDiscountView _selectedDiscount;

    public SchoolDiscountView SelectedDiscount
    {
        get => _selectedDiscount;
        set
        {
            if (Equals(_selectedDiscount, value))
                return;

            _selectedDiscount = value;

            NotifyPropertyChanged(nameof(SelectedDiscount));

            if (value == null)
                return;

            // Resets the field directly and notifies again, so the list selection clears and the
            // same discount can be tapped again. The original value then goes to DiscountSelected.
            _selectedDiscount = null;

            NotifyPropertyChanged(nameof(SelectedDiscount));
            DiscountSelected.Execute(value);
        }
    }

    #endregion

    #region Commands

    private ICommand refreshCommand;

    public ICommand RefreshCommand
    {
        get => refreshCommand;
        set
        {
            if (Equals(refreshCommand, value))
                return;

            refreshCommand = value;

            NotifyPropertyChanged(nameof(RefreshCommand));
        }
    }

    private ICommand backCommand;

    public ICommand BackCommand
    {
        get => backCommand;
        set
        {
            if (Equals(backCommand, value))
                return;

            backCommand = value;

            NotifyPropertyChanged(nameof(BackCommand));
        }
    }

    private ICommand discountSelected;

    public ICommand DiscountSelected
    {
        get => discountSelected;
        protected set
        {
            if (Equals(discountSelected, value))
                return;

            discountSelected = value;

            NotifyPropertyChanged(nameof(DiscountSelected));
        }
    }

    #endregion
}
