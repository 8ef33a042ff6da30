/*
 * Drives a rewards list page. Each time the tab appears, and before the page's first appearance, a
 * logged-in user's app configuration is fetched by school code; if it shows points, the points
 * summary is refreshed and the page title is set. LoadData then fetches rewards when the
 * configuration allows and the device is online, sorts them into RemoteRewards and copies them
 * into the bound Rewards collection. When rewards cannot be shown, Rewards gets a single
 * placeholder entry instead. Search text filters the cached RemoteRewards without another fetch,
 * and a pull-to-refresh or a true result from a popped page forces both fetches to run again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Controls.UserDialogs.Maui;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Models.Enums;
using MellaLio.Mobile.Services;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Networking;

namespace MellaLio.Mobile
{
    public class MyRewardsPageModel : BasePageModel
    {
        #region Fields
        private readonly ISchoolService _schoolService;
        private readonly IPersonService _personService;
        private readonly IRegistrationService _registrationService;
        private AppConfigurationView _configuration;
        private bool _isRefreshing;
        private bool _showSearchBar;
        private string _pageTitle;
        /// <summary>
        /// Full sorted list from the last successful fetch; searches always filter from this, never
        /// from the currently displayed Rewards.
        /// </summary>
        private List<PersonRewardEligibilityView> _remoteRewards;
        /// <summary>
        /// The collection bound to the list; it is replaced as a whole rather than edited in place,
        /// so each change raises one property notification.
        /// </summary>
        private ObservableCollection<PersonRewardEligibilityView> _rewards;
        /// <summary>
        /// Starts empty rather than null so that a search run before any typing shows the whole
        /// list.
        /// </summary>
        private string _searchText = string.Empty;
        private ICommand _refreshCommand;
        private ICommand _searchCommand;
        private ICommand _rewardSelected;
        private ICommand _redemptionsCommand;
        #endregion

        #region Constructors
        public MyRewardsPageModel(ISchoolService schoolService, IPersonService personService, IRegistrationService registrationService)
        {
            _schoolService = schoolService;
            _personService = personService;
            _registrationService = registrationService;

            // IsRefreshing is cleared only after ForceLoadData completes, including its early
            // return when offline, so the pull-to-refresh spinner always stops.
            RefreshCommand = new Command(
                async () =>
                {
                    IsRefreshing = true;
                    await ForceLoadData();
                    IsRefreshing = false;
                });

            SearchCommand = new Command(
                () =>
                {
                    // Uses the stored _searchText, so this command re-filters the cached list with
                    // whatever text the SearchText setter last saved.
                    DisplayRewards(_searchText);
                });

            RewardSelected = new Command<PersonRewardEligibilityView>(
                async (reward) =>
                {
                    // A second tap while a selection is still pending is ignored; the 500 ms delay
                    // keeps IsBusy set long enough to absorb quick double taps.
                    if (IsBusy)
                    {
                        return;
                    }
                    IsBusy = true;
                    await Task.Delay(500);
                    // Placeholder entries from DefaultList have IsDefault set and do not open a
                    // detail page.
                    if (!reward.IsDefault)
                    {
                        CoreMethods.PushPageModel<RewardPageModel>(reward);
                    }
                    IsBusy = false;
                });

            RedemptionsCommand = new Command(
                () =>
                {
                    CoreMethods.PushPageModel<MyRedemptionsPageModel>();
                });
        }
        #endregion

        #region Properties
        public AppConfigurationView Configuration
        {
            get => _configuration;
            set
            {
                if (Equals(_configuration, value))
                {
                    return;
                }

                _configuration = value;
                NotifyPropertyChanged();
            }
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                if (_isRefreshing == value)
                {
                    return;
                }

                _isRefreshing = value;
                NotifyPropertyChanged();
            }
        }

        public bool ShowSearchBar
        {
            get => _showSearchBar;
            set
            {
                if (_showSearchBar == value)
                {
                    return;
                }

                _showSearchBar = value;
                NotifyPropertyChanged();
            }
        }

        public string PageTitle
        {
            get => _pageTitle;
            set
            {
                if (string.Equals(_pageTitle, value, StringComparison.Ordinal))
                {
                    return;
                }

                _pageTitle = value;
                NotifyPropertyChanged();
            }
        }

        public List<PersonRewardEligibilityView> RemoteRewards
        {
            get => _remoteRewards;
            set
            {
                if (Equals(_remoteRewards, value))
                {
                    return;
                }

                _remoteRewards = value;
                NotifyPropertyChanged();
            }
        }

        public ObservableCollection<PersonRewardEligibilityView> Rewards
        {
            get => _rewards;
            set
            {
                if (Equals(_rewards, value))
                {
                    return;
                }

                _rewards = value;
                NotifyPropertyChanged();
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// An empty list lets DisplayRewards(string) copy or filter RemoteRewards before the first
        /// load, since an ObservableCollection cannot be built from null.
        /// </summary>
        public override void Init(object initData)
        {
            RemoteRewards = new List<PersonRewardEligibilityView>();
        }

        public override void ReverseInit(object data)
        {
            // RewardPageModel pops with data true after a successful redemption; that result
            // forces a full refresh here so points and eligibility are current.
            if (data is bool b && b)
            {
                RefreshCommand.Execute(null);
            }
        }

        /// <summary>
        /// Runs on every tab appearance, unlike ViewIsAppearing; configuration must be loaded first
        /// because LoadData shows only the placeholder while Configuration is null.
        /// </summary>
        public override async void ViewTabIsAppearing()
        {
            if (Settings.IsLoggedIn)
            {
                await InitializePage();
            }
            await LoadData();
            base.ViewTabIsAppearing();
        }

        public override async void ViewIsAppearing()
        {
            // Loads only before the first appearance; later returns rely on the tab hook,
            // pull-to-refresh or ReverseInit.
            if (!HasAppeared)
            {
                if (Settings.IsLoggedIn)
                {
                    await InitializePage();
                }
                await LoadData();
            }
            base.ViewIsAppearing();
        }
        #endregion

        #region Commands
        public string SearchText
        {
            get => _searchText;
            set
            {
                // A null value is stored as empty, so clearing the search box restores the full
                // list rather than failing on a null filter.
                if (_searchText != value)
                {
                    _searchText = value ?? string.Empty;
                    NotifyPropertyChanged();
                    if (SearchCommand.CanExecute(null))
                    {
                        SearchCommand.Execute(null);
                    }
                }
            }
        }

        public ICommand RefreshCommand
        {
            get => _refreshCommand;
            set
            {
                if (Equals(_refreshCommand, value))
                {
                    return;
                }

                _refreshCommand = value;
                NotifyPropertyChanged();
            }
        }

        public ICommand SearchCommand
        {
            get => _searchCommand;
            protected set
            {
                if (Equals(_searchCommand, value))
                {
                    return;
                }

                _searchCommand = value;
                NotifyPropertyChanged();
            }
        }

        public ICommand RewardSelected
        {
            get => _rewardSelected;
            protected set
            {
                if (Equals(_rewardSelected, value))
                {
                    return;
                }

                _rewardSelected = value;
                NotifyPropertyChanged();
            }
        }

        public ICommand RedemptionsCommand
        {
            get => _redemptionsCommand;
            protected set
            {
                if (Equals(_redemptionsCommand, value))
                {
                    return;
                }

                _redemptionsCommand = value;
                NotifyPropertyChanged();
            }
        }
        #endregion

        #region Utility Methods
        /// <summary>
        /// One placeholder row, flagged IsDefault so RewardSelected ignores it.
        /// </summary>
        private List<PersonRewardEligibilityView> DefaultList() =>
            new List<PersonRewardEligibilityView>
            {
                new PersonRewardEligibilityView
                {
                    RewardName = "No rewards available",
                    RewardType = RewardTypes.Points,
                    IsDefault = true
                }
            };

        /// <summary>
        /// Refreshes the points summary and then rebuilds the title from Settings.AvailablePoints.
        /// It returns early when offline, so the title is then not updated. Unauthorized shows an
        /// alert and resets the school registration; AppUpdateRequired and Error only show an
        /// alert; other responses fall through silently. Any exception is reported as not
        /// available.
        /// </summary>
        private async Task GetRemotePointsUpdate(bool requireCheck = false)
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                return;
            }

            if (!requireCheck)
            {
                // Throttle: with a last check 4 minutes ago, 4 < 10, so the method returns before
                // fetching and the title is left as it was. The redemption pages move
                // LastPointsCheck back 10 minutes after success so a check made 3 minutes earlier
                // reads as 13 and passes.
                if (DateTime.UtcNow.Subtract(Settings.LastPointsCheck).TotalMinutes < 10)
                {
                    return;
                }
            }

            try
            {
                CurrentPage.IsBusy = true;

                switch ((await _personService.GetRemotePointsSummary()).Response)
                {
                    case RemoteDataResultTypes.Unauthorized:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized());
                        await _registrationService.ResetSchoolRegistration(this);
                        break;

                    case RemoteDataResultTypes.AppUpdateRequired:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired());
                        break;

                    case RemoteDataResultTypes.Error:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.GeneralError());
                        break;
                }
            }
            catch (Exception)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable());
            }
            finally
            {
                CurrentPage.IsBusy = false;
            }

            // Reached after success or after any handled failure, so the title still reflects the
            // last stored points value when the fetch fails.
            PageTitle = DisplayHelpers.AvailablePointsDisplay(Settings.AvailablePoints);
        }

        /// <summary>
        /// Returns with PageTitle unchanged when no configuration is returned; when points are
        /// hidden, the title is a fixed text and no points request is made.
        /// </summary>
        private async Task InitializePage()
        {
            Configuration = await _schoolService.GetAppConfigurationView(Settings.SchoolCode);

            if (Configuration.IsNull())
                return;

            if (!Configuration.ShowPoints)
            {
                PageTitle = "Rewards";
                return;
            }


            await GetRemotePointsUpdate();
        }

        /// <summary>
        /// Locked rewards sort after unlocked ones, and each group is ordered by name; for example,
        /// unlocked "Zoo" comes before locked "Art". A null or empty list shows the placeholder and
        /// leaves RemoteRewards and ShowSearchBar as they were.
        /// </summary>
        private void DisplayRewards(List<PersonRewardEligibilityView> rewards = null)
        {
            if (rewards.IsNotNullOrEmpty())
            {
                RemoteRewards = rewards.OrderBy(x => x.IsLocked).ThenBy(x => x.RewardName).ToList();
                Rewards = new ObservableCollection<PersonRewardEligibilityView>(RemoteRewards);
                ShowSearchBar = true;
            }
            else
            {
                Rewards = new ObservableCollection<PersonRewardEligibilityView>(DefaultList());
            }
        }

        /// <summary>
        /// Case-insensitive substring match on RewardName; "pen" matches "Pencil Case". When
        /// nothing matches, the placeholder row is shown instead of an empty list.
        /// </summary>
        private void DisplayRewards(string text)
        {
            if (text.IsNullOrEmpty())
            {
                Rewards = new ObservableCollection<PersonRewardEligibilityView>(RemoteRewards);
            }
            else
            {
                var filteredList = RemoteRewards.Where(
                    x => x.RewardName.Contains(text, StringComparison.OrdinalIgnoreCase)).ToList();
                if (filteredList.Any())
                {
                    Rewards = new ObservableCollection<PersonRewardEligibilityView>(filteredList);
                }
                else
                {
                    Rewards = new ObservableCollection<PersonRewardEligibilityView>(DefaultList());
                }
            }
        }

        /// <summary>
        /// Being offline is reported with a short toast rather than the alert popup that LoadData
        /// uses, and nothing is reloaded.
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

            // requireCheck bypasses the 10-minute throttle, so a pull-to-refresh always fetches
            // points when the configuration shows them.
            if (!Configuration.IsNull() && Configuration.ShowPoints)
            {
                await GetRemotePointsUpdate(true);
            }

            await LoadData();
        }

        /// <summary>
        /// Shows the placeholder when the configuration is missing, rewards are disabled or the
        /// device is offline. On an Unauthorized response no list is redrawn, so Rewards keeps its
        /// previous contents while the registration is reset. The finally block clears both the
        /// page busy flag and the loading overlay on every path that reaches the try.
        /// </summary>
        private async Task LoadData()
        {
            if (Configuration.IsNull())
            {
                DisplayRewards();
                return;
            }

            if (!Configuration.ShowRewards)
            {
                DisplayRewards();
                return;
            }

            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet());
                DisplayRewards();
                return;
            }

            try
            {
                CurrentPage.IsBusy = true;

                UserDialogs.Instance.Loading();

                var result = await _personService.GetRemoteRewards();

                switch (result.Response)
                {
                    case RemoteDataResultTypes.Unauthorized:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized());
                        await _registrationService.ResetSchoolRegistration(this);
                        break;

                    case RemoteDataResultTypes.AppUpdateRequired:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired());
                        DisplayRewards();
                        break;

                    case RemoteDataResultTypes.Error:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.GeneralError());
                        DisplayRewards();
                        break;

                    default:
                        DisplayRewards(result.Items);
                        break;
                }
            }
            catch (Exception)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable());
                DisplayRewards();
            }
            finally
            {
                CurrentPage.IsBusy = false;
                UserDialogs.Instance.HideHud();
            }
        }
        #endregion
    }
}
