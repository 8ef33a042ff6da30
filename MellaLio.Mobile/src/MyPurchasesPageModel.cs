/*
 * Backs a page listing the current person's purchased sale items, newest first, with a single
 * placeholder row when nothing can be shown. LoadData fetches from the person service on every
 * appearance and reports problems in popups. RefreshCommand reloads through ForceLoadData, which
 * checks connectivity first.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Exception = System.Exception;
using Controls.UserDialogs.Maui;
using Microsoft.Maui.Networking;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;

namespace MellaLio.Mobile
{
    public class MyPurchasesPageModel : BasePageModel
    {
        private readonly IPersonService _personService;
        private readonly IRegistrationService _registrationService;

        bool isRefreshing;
        ObservableCollection<SaleItemView> saleItems;
        ICommand refreshCommand;

        public bool IsRefreshing
        {
            get { return isRefreshing; }
            set
            {
                if (isRefreshing == value)
                {
                    return;
                }
                isRefreshing = value;
                NotifyPropertyChanged();
            }
        }

        public ObservableCollection<SaleItemView> SaleItems
        {
            get => saleItems;
            set
            {
                if (Equals(saleItems, value))
                {
                    return;
                }

                saleItems = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Placeholder row flagged IsDefault, shown instead of an empty list.
        /// </summary>
        private List<SaleItemView> DefaultList() => new List<SaleItemView>() { new SaleItemView { ItemName = $"No items found", IsDefault = true } };

        /// <summary>
        /// Builds a new collection each time so bindings see one SaleItems change; null or empty
        /// input gives the placeholder.
        /// </summary>
        private void DisplayItems(List<SaleItemView> items = null)
        {
            if (items.IsNotNullOrEmpty())
            {
                // Newest first: items created on the 3rd, 1st and 2nd appear in the order 3rd,
                // 2nd, 1st.
                var sorted = items.OrderByDescending(x => x.CreatedDate);
                SaleItems = new ObservableCollection<SaleItemView>(sorted);
            }
            else
            {
                SaleItems = new ObservableCollection<SaleItemView>(DefaultList());
            }

            return;
        }

        /// <summary>
        /// When offline it shows a two-second toast and keeps the current items; when online it
        /// defers to LoadData.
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
            // Checked before the try block, so the busy flag is not set here, and the placeholder
            // replaces the current items.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet());
                DisplayItems();
                return;
            }

            try
            {
                // Cleared in finally after any branch or exception.
                CurrentPage.IsBusy = true;

                var response = await _personService.GetRemoteSaleItems();
                switch (response.Response)
                {
                    case RemoteDataResultTypes.Unauthorized:
                        {
                            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized());

                            // An unauthorized result leaves SaleItems untouched and passes this
                            // page model to the registration service to reset the school
                            // registration.
                            await _registrationService.ResetSchoolRegistration(this);
                        }
                        break;
                    case RemoteDataResultTypes.AppUpdateRequired:
                        {
                            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired());
                            DisplayItems();
                        }
                        break;
                    case RemoteDataResultTypes.Error:
                        {
                            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.GeneralError());
                            DisplayItems();
                        }
                        break;
                    // Any other result type is treated as success, and its Items are displayed.
                    default:
                        DisplayItems(response.Items);
                        break;
                }
            }
            catch (Exception)
            {
                // Exceptions from the fetch or the popups above are reported as not available, and
                // then the placeholder is shown.
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable());

                DisplayItems();
            }
            finally
            {
                CurrentPage.IsBusy = false;
            }
            return;
        }

        public MyPurchasesPageModel(IPersonService personService, IRegistrationService registrationService)
        {
            _personService = personService;
            _registrationService = registrationService;

            // IsRefreshing is cleared once ForceLoadData returns, including its early offline
            // exit.
            RefreshCommand = new Command(async () =>
            {
                IsRefreshing = true;
                await ForceLoadData();
                IsRefreshing = false;
            });
        }

        /// <summary>
        /// Reloads from the server each time the view appears.
        /// </summary>
        public override async void ViewIsAppearing()
        {
            await LoadData();
        }


        /// <summary>
        /// Public setter; raises a change notification only when a different command is assigned.
        /// </summary>
        public ICommand RefreshCommand
        {
            get { return refreshCommand; }
            set
            {
                if (Equals(refreshCommand, value))
                    return;
                refreshCommand = value;
                NotifyPropertyChanged();
            }
        }
    }
}
