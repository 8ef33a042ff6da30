/*
 * Loads the individual leaderboard through GetRemoteLeaderboard and presents it ranked by points,
 * with only a name, points and position for each row. The page's appearance triggers LoadData, and
 * RefreshCommand triggers ForceLoadData. When the device is offline, ForceLoadData stops at a
 * toast and LoadData stops at a popup plus the default view. Otherwise LoadData dispatches on the
 * response: a reset on Unauthorized, popups and the default view on other failures, and a ranked
 * list on anything else. Visibility of the list and of the default view is driven by the
 * ShowLeaderboard and ShowDefault flags set in DisplayLeaderboard.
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
	/// Leaderboard individual page model.
	/// </summary>
	public class LeaderboardIndividualPageModel : BasePageModel
    {
        private readonly IPersonService _personService;
        private readonly IRegistrationService _registrationService;
        /// <summary>
        /// The no-argument form, used by every failure path, passes null items.
        /// </summary>
        private void DisplayLeaderboard(List<LeaderboardView> items = null)
        {
            if (items.IsNotNullOrEmpty())
            {
                // Only name and points are carried into the new rows; no image or color is copied.
                // Rows are ordered by points, highest first, and SequenceNumber is index plus one.
                // With 40, 55 and 40 points the rows become 55→1, then the two 40s become 2 and 3
                // in received order, since OrderByDescending is stable.
                var leaderboardItems = items
                    .OrderByDescending(x => x.Points)
                    .Select((x, index) => new LeaderboardView()
                    {
                        DisplayName = x.DisplayName,                        
                        Points = x.Points,
                        SequenceNumber = index + 1
                    });
                LeaderboardItems = new ObservableCollection<LeaderboardView>(leaderboardItems);
                // ShowLeaderboard is raised before ShowDefault is cleared, so bindings briefly see
                // both true.
                ShowLeaderboard = true;
                ShowDefault = false;
            }
            else
            {
                // The previous LeaderboardItems stay assigned; only the flags hide them.
                ShowLeaderboard = false;
                ShowDefault = true;
            }
        }

        /// <summary>
        /// Offline refresh shows a two-second toast and returns without changing what is displayed.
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
            // LoadData checks connectivity once more before fetching.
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
                // Set inside the try so the finally block resets it whatever the outcome.
                CurrentPage.IsBusy = true;
                var result = await _personService.GetRemoteLeaderboard();
                // The default branch handles every response not listed, including success.
                switch (result.Response)
                {
                    case RemoteDataResultTypes.Unauthorized:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized());
                        // This branch does not call DisplayLeaderboard; the reset follows the
                        // Unauthorized popup.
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
                // Exceptions from the fetch, popups or reset all end here with the NotAvailable
                // popup.
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable());
                DisplayLeaderboard();
            }
            finally
            {
                CurrentPage.IsBusy = false;
            }

        }

        public LeaderboardIndividualPageModel(IPersonService personService, IRegistrationService registrationService)
        {
            _personService = personService;
            _registrationService = registrationService;
            // IsRefreshing is true only while ForceLoadData is awaited.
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
                // Reference comparison, so every newly built collection notifies.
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
            // The base handler waits for the load to finish.
            await LoadData();

            base.ViewIsAppearing();
        }

		#endregion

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
