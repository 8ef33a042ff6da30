/*
 * Loads the house leaderboard from GetRemoteHouseLeaderboard and shows the houses ranked by
 * points, each with its image file and color code. LoadData does the fetch on appearance and on
 * refresh, and maps each remote response to a popup, a registration reset or a call to
 * DisplayLeaderboard. ForceLoadData puts a connectivity check in front of it for pull-to-refresh,
 * so losing the network there gives a brief toast rather than a popup. DisplayLeaderboard owns the
 * switch between the ranked list and the default view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Controls.UserDialogs.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Networking;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;

namespace MellaLio.Mobile
{
	/// <summary>
	/// Leaderboard house page model.
	/// </summary>
	public class LeaderboardHousePageModel : BasePageModel
    {
        private readonly IPersonService _personService;
        private readonly IRegistrationService _registrationService;
        /// <summary>
        /// Called with no argument from the failure paths, so items is null there.
        /// </summary>
        private void DisplayLeaderboard(List<LeaderboardView> items = null)
        {
            if (items.IsNotNullOrEmpty())
            {
                // Highest points rank first, numbered from 1: points 5, 9, 7 give 9→1, 7→2, 5→3.
                // Ties keep the received order because the sort is stable, and they receive
                // distinct numbers. Image and color are copied unchanged into new row objects.
                var leaderboardItems = items
                    .OrderByDescending(x => x.Points)
                    .Select((x, index) => new LeaderboardView()
                    {
                        DisplayName = x.DisplayName,
                        ImageFileName = x.ImageFileName,
                        ColorCode = x.ColorCode,
                        Points = x.Points,
                        SequenceNumber = index + 1
                    });
                // Materializing the query here gives a new collection reference each time, so the
                // setter always raises a notification.
                LeaderboardItems = new ObservableCollection<LeaderboardView>(leaderboardItems);
                ShowDefault = false;
                ShowLeaderboard = true;
            }
            else
            {
                ShowLeaderboard = false;
                ShowDefault = true;
            }
        }

        /// <summary>
        /// When offline it shows only a toast and returns, leaving the current list and flags
        /// untouched.
        /// </summary>
        private async Task ForceLoadData()
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                UserDialogs.Instance.ShowToast(new ToastConfig
                {
                    Message = "No Internet connection available",
                    Duration = TimeSpan.FromSeconds(2),

                });
                return;
            }
            await LoadData();
        }

        private async Task LoadData()
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet());
                DisplayLeaderboard();
                return;
            }
            try
            {
                // Raised inside the try so the finally clears it; the connectivity branch above
                // never sets it.
                CurrentPage.IsBusy = true;
                var result = await _personService.GetRemoteHouseLeaderboard();
                switch (result.Response)
                {
                    case RemoteDataResultTypes.Unauthorized:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized());
                        // Here the visibility flags are not reset, so they keep whatever state the
                        // last display call left.
                        await _registrationService.ResetSchoolRegistration(this);
                        break;
                    case RemoteDataResultTypes.AppUpdateRequired:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired());
                        DisplayLeaderboard();
                        break;
                    case RemoteDataResultTypes.Error:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.GeneralError());
                        DisplayLeaderboard();
                        break;
                    // NotFound shows the default view with no popup.
                    case RemoteDataResultTypes.NotFound:
                        DisplayLeaderboard();
                        break;
                    default:
                        DisplayLeaderboard(result.Items);
                        break;
                }
            }
            catch(Exception)
            {
                // Any exception thrown by the fetch, the popups or the reset ends here with the
                // NotAvailable message and the default view.
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable());
                DisplayLeaderboard();
            }
            finally
            {
                CurrentPage.IsBusy = false;
            }

        }

        public LeaderboardHousePageModel(IPersonService personService, IRegistrationService registrationService)
        {
            _personService = personService;
            _registrationService = registrationService;
            // Pull-to-refresh drives IsRefreshing around ForceLoadData.
            RefreshCommand = new Command(async () =>
            {
                IsRefreshing = true;
                await ForceLoadData();
                IsRefreshing = false;
            });
        }

		#region Properties

		private bool _isRefreshing;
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

        private ObservableCollection<LeaderboardView> _leaderboardItems;
        public ObservableCollection<LeaderboardView> LeaderboardItems
        {
            get { return _leaderboardItems; }
            set
            {
                if (Equals(_leaderboardItems, value))
                    return;
                _leaderboardItems = value;
                NotifyPropertyChanged();
            }
        }

        private bool _showLeaderboard;
        public bool ShowLeaderboard
        {
            get { return _showLeaderboard; }
            set
            {
                if (_showLeaderboard == value)
                    return;
                _showLeaderboard = value;
                NotifyPropertyChanged();
            }
        }
        private bool _showDefault;
        public bool ShowDefault
        {
            get { return _showDefault; }
            set
            {
                if (_showDefault == value)
                    return;
                _showDefault = value;
                NotifyPropertyChanged();
            }
        }
		#endregion

		#region Lifecycle
		/// <summary>
		/// Called when view appears.
		/// </summary>
		public override async void ViewIsAppearing()
        {
            // Awaiting the load first means the base handler runs after the data or error popup.
            await LoadData();

            base.ViewIsAppearing();
        }

		#endregion

        /// <summary>
        /// Assigned once in the constructor; replacing it still notifies bindings.
        /// </summary>
        private ICommand _refreshCommand;
		public ICommand RefreshCommand
		{
			get { return _refreshCommand; }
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
