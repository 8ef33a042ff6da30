/*
 * Shows the current person's tickets, newest event first, fetched from the person service each
 * time the view appears and on pull-to-refresh. The refresh path, ForceLoadData, checks
 * connectivity itself: when offline it shows a two-second toast and leaves the list as it is. The
 * appearing path, LoadData, shows an error popup and the placeholder row instead. An Unauthorized
 * response shows a popup and asks the registration service to reset the school registration,
 * passing this page model. DisplayEvents turns an empty list, or a call with no argument, into a
 * single "No tickets" row flagged IsDefault.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Controls;

namespace MellaLio.Mobile
{
    public class MyTicketsPageModel : BasePageModel
    {
        readonly IPersonService _personService;
        readonly IRegistrationService _registrationService;
        bool _isRefreshing = false;
        ObservableCollection<TicketView> tickets;
        ICommand _refreshCommand;

        public MyTicketsPageModel(IPersonService personService, IRegistrationService registrationService)
        {
            _personService = personService;
            _registrationService = registrationService;

            // IsRefreshing is set back to false after ForceLoadData, including the offline case
            // where it returns straight after the toast.
            RefreshCommand = new Command(async () =>
                                        {
                                            IsRefreshing = true;
                                            await ForceLoadData();
                                            IsRefreshing = false;
                                        });
        }

        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                if (_isRefreshing == value)
                    return;

                _isRefreshing = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Builds a new one-item list on each call, so every placeholder display gets its own
        /// collection.
        /// </summary>
        List<TicketView> DefaultList()
        {
            return new List<TicketView>() {
                       new TicketView()
                       {
                           EventName = "No tickets",
                           IsDefault = true,
                       }
                   };
        }

        /// <summary>
        /// Calls that pass no argument get the placeholder. Otherwise tickets are sorted by
        /// EventDate, latest first: event dates 1, 3 and 2 are shown as 3, 2, 1.
        /// </summary>
        void DisplayEvents(List<TicketView> tickets = null)
        {
            if (tickets.IsNotNullOrEmpty())
            {
                var ticketsOrdered = tickets.OrderByDescending(x => x.EventDate);
                Tickets = new ObservableCollection<TicketView>(ticketsOrdered);
            }
            else
            {
                Tickets = new ObservableCollection<TicketView>(DefaultList());
            }
        }

        async Task ForceLoadData()
        {            
            // This check stops an offline refresh here with only a toast, so LoadData's own
            // offline popup never appears for a refresh.
            var connectionAccess = Connectivity.NetworkAccess;
            if (connectionAccess != NetworkAccess.Internet)
            {
                Controls.UserDialogs.Maui.UserDialogs.Instance.ShowToast(new Controls.UserDialogs.Maui.ToastConfig()
                {
                    Message = "No Internet connection available",
                    Duration = TimeSpan.FromSeconds(2)
            });
                return;
            }
            await LoadData();
        }

        async Task LoadData()
        {
            var connectionAccess = Connectivity.NetworkAccess;
            if (connectionAccess != NetworkAccess.Internet)
            {
                // Offline on appearing: the popup is shown and the list is replaced by the
                // placeholder, not left stale.
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet());
                DisplayEvents();
                return;
            }

            try
            {
                CurrentPage.IsBusy = true;

                var result = await _personService.GetRemoteTickets();
                switch (result.Response)
                {
                    // Unauthorized is the only case that leaves Tickets untouched and instead
                    // resets the registration after the popup.
                    case RemoteDataResultTypes.Unauthorized:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized());
                        await _registrationService.ResetSchoolRegistration(this);
                        break;
                    case RemoteDataResultTypes.AppUpdateRequired:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired());
                        DisplayEvents();
                        break;
                    case RemoteDataResultTypes.Error:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.GeneralError());
                        DisplayEvents();
                        break;
                    default:
                        DisplayEvents(result.Items);
                        break;
                }
            }
            catch (Exception)
            {
                // Any exception from the remote call or the reset also clears the list to the
                // placeholder.
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable());
                DisplayEvents();
            }
            finally
            {
                CurrentPage.IsBusy = false;
            }
        }

        public ObservableCollection<TicketView> Tickets
        {
            get => tickets;
            set
            {
                if (Equals(tickets, value))
                    return;

                tickets = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// initData is ignored; everything comes from the services when the view appears.
        /// </summary>
        public override void Init(object initData)
        {
        }

        /// <summary>
        /// Reloads on every appearance, with no IsRefreshing or loaded-once guard.
        /// </summary>
        public override async void ViewIsAppearing()
        {
            await LoadData();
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
}
