using System;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

#if ANDROID
using Android.Content;

using Android.OS;
#endif

using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Models.Enums;
using MellaLio.Mobile.Services;

using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Networking;

namespace MellaLio.Mobile
{
    public class HomePageModel : BasePageModel
    {
        private readonly IRegistrationService _registrationService;
        private readonly ISchoolService _schoolService;
        private readonly IPersonService _personService;

        private AppConfigurationView _configuration;
        private PersonView _person;
        private bool _showVersionWarning;
        private bool _showPoints;
        private bool _hasUnreadNotifications;
        private int _unreadNotificationCount;
        /// <summary>
        /// Looping is on until InitializeDashboard has checked the device's animation settings.
        /// </summary>
        private bool _enableCarouselLoop = true;
        private ObservableCollection<DashboardItem> _dashboardItems;
        private ObservableCollection<AppMenuItemView> _menuItems;

        private async Task GetRemoteDataUpdates()
        {
            // Without internet access the refresh is skipped and the page builds from what is
            // already stored.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                return;
            }

            try
            {
                CurrentPage.IsBusy = true;

                // School data is pulled when the server reports a newer change date, or on the
                // first launch of this app version, so an install or upgrade always pulls data
                // once even if the date has not moved.
                if (await _schoolService.GetConfigurationChangeDate() > Settings.ConfigurationChangeDate ||
                    VersionTracking.Default.IsFirstLaunchForCurrentVersion)
                {
                    RemoteDataResultTypes result = await _schoolService.GetRemoteSchoolData(Settings.SchoolCode, AppInfo.VersionString);
                    // Only the three failure results are handled. Any other result falls through
                    // to the notification check.
                    switch (result)
                    {
                        case RemoteDataResultTypes.Unauthorized:
                            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized(), true);
                            // The popup is awaited before the reset, so the user sees why the
                            // registration is being cleared.
                            await _registrationService.ResetSchoolRegistration(this);
                            return;
                        case RemoteDataResultTypes.AppUpdateRequired:
                            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired(), true);
                            return;
                        case RemoteDataResultTypes.Error:
                            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable(), true);
                            return;
                    }
                }

                // TotalHours is cut to a whole number, so the check waits a full hour: 59 minutes
                // gives 0.98, which becomes 0 and is skipped, while 90 minutes gives 1 and runs. A
                // LastNotificationsCheck in the future gives a negative value and also skips the
                // check.
                if ((int)DateTime.UtcNow.Subtract(Settings.LastNotificationsCheck).TotalHours >= 1)
                {
                    // The returned count is not used here; the page takes the unread flag and
                    // count from Settings once loading finishes.
                    await _personService.GetUnreadNotificationsCount();
                }
            }
            catch (Exception)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable(), true);
            }
            finally
            {
                // IsBusy is cleared here so the busy state ends on every path, including the early
                // returns in the switch and any exception.
                CurrentPage.IsBusy = false;
            }
        }

        /// <summary>
        /// Steps run in a fixed order: login, school code, hub registration, remote refresh,
        /// configuration, then person. A missing login, school code, configuration or person resets
        /// the device and stops. The dashboard cannot be built before Configuration is set, because
        /// its items read the theme colour and logo from it.
        /// </summary>
        private async Task InitializePage()
        {
            if (!Settings.IsLoggedIn)
            {
                await _registrationService.ResetDevice(this);
                return;
            }

            if (Settings.SchoolCode.IsNullOrEmpty())
            {
                await _registrationService.ResetDevice(this);
                return;
            }

            if (Settings.RegistrationRequired)
            {
                await _registrationService.RegisterWithNotificationHub();
            }

            await GetRemoteDataUpdates();

            // GetRemoteDataUpdates can hand off to ResetSchoolRegistration on an Unauthorized
            // result, so the login state is checked again and nothing more is loaded once that has
            // happened.
            if (!Settings.IsLoggedIn)
            {
                return;
            }

            try
            {
                Configuration = await _schoolService.GetAppConfigurationView(Settings.SchoolCode);
                if (Configuration.IsNull())
                {
                    await _registrationService.ResetDevice(this);
                    return;
                }

                // The warning depends on the configured current version compared with the running
                // app version, so it refreshes each time the page initialises.
                ShowVersionWarning = AppVersionHelpers.NeedAppUpgrade(Configuration.CurrentAppVersion, AppInfo.VersionString);

                Person = await _personService.GetLocalPersonView(Settings.SchoolCode);
                if (Person.IsNull())
                {
                    await _registrationService.ResetDevice(this);
                    return;
                }

                HasUnreadNotifications = Settings.HasUnreadNotifications;
                UnreadNotificationCount = Settings.UnreadNotifications;

                await InitializeDashboard();
                await InitializeMenu();

                // This is only set after the dashboard and menu are built. Any exception in the
                // block leaves it false, because the catch does nothing.
                HasInitialized = true;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// During an emergency the carousel holds only the emergency item. Otherwise it holds
        /// headlines newest first, then the school logo, then other news newest first. The logo is
        /// always present, so the list is never empty.
        /// </summary>
        private async Task InitializeDashboard()
        {
            var items = new List<DashboardItem>();

            bool hasEmergency = await _schoolService.HasEmergency();

            if (hasEmergency)
            {
                items.Add(new DashboardItem
                {
                    Type = DashboardItemType.Emergency,
                    Name = "Emergency In Progress",
                    Icon = "⚠",
                    DarkColor = ResourceHelper.FindResource<Color>("ErrorColor").ToHex()
                });

                DashboardItems = new ObservableCollection<DashboardItem>(items);
                return;
            }

            IList<SchoolNewsView> allNews = await _schoolService.GetSchoolNewsView();

            foreach (SchoolNewsView news in allNews.Where(x => x.IsHeadline).OrderByDescending(x => x.CreatedDate).ToList())
            {
                items.Add(new DashboardItem
                {
                    Type = DashboardItemType.News,
                    Id = news.Id,
                    Name = news.Title,
                    Description = news.MessageShortDisplay,
                    ImageUri = news.ImageUri,
                    Icon = "\uF1EA",
                    DarkColor = Configuration.ThemeColorCode
                });
            }

            items.Add(new DashboardItem
            {
                Type = DashboardItemType.Logo,
                ImageUri = Configuration.ImageUri,
                Icon = "\uF03E",
                DarkColor = Configuration.ThemeColorCode
            });

            foreach (SchoolNewsView news in allNews.Where(x => !x.IsHeadline).OrderByDescending(x => x.CreatedDate).ToList())
            {
                items.Add(new DashboardItem
                {
                    Type = DashboardItemType.News,
                    Id = news.Id,
                    Name = news.Title,
                    Description = news.MessageShortDisplay,
                    ImageUri = news.ImageUri,
                    Icon = "\uF1EA",
                    DarkColor = "#FF6F7378"
                });
            }

            // With a single item there is nothing to loop, so the loop setting is left as it is.
            if (items.Count > 1)
            {
                // https://stackoverflow.com/questions/33092181/how-to-check-if-android-animation-is-turned-off-in-developer-options-settings
                bool areAnimationDisabled = false;
#if ANDROID
                var r = Platform.AppContext.ContentResolver;
                // These reads go through Android.Provider, so this path depends on the Android
                // platform APIs.
                var durationScale = global::Android.Provider.Settings.Global.GetFloat(r, global::Android.Provider.Settings.Global.AnimatorDurationScale, 1f);
                var transitionScale = global::Android.Provider.Settings.Global.GetFloat(r, global::Android.Provider.Settings.Global.TransitionAnimationScale, 1f);
                var windowScale = global::Android.Provider.Settings.Global.GetFloat(r, global::Android.Provider.Settings.Global.WindowAnimationScale, 1f);
                // Looping is turned off only when all three scales are 0. A missing setting reads
                // as 1, and a scale such as 0.5 keeps looping on.
                areAnimationDisabled = durationScale == 0 && transitionScale == 0 && windowScale == 0;
#endif
                EnableCarouselLoop = !areAnimationDisabled;
            }

            DashboardItems = new ObservableCollection<DashboardItem>(items);
        }

        private async Task InitializeMenu()
        {
            IList<AppMenuItemView> remoteMenuItems = await _schoolService.GetAppMenuItemsView();

            MenuItems = new ObservableCollection<AppMenuItemView>(remoteMenuItems);
        }

        public HomePageModel(IRegistrationService registrationService, ISchoolService schoolService, IPersonService personService)
        {
            _registrationService = registrationService;
            _schoolService = schoolService;
            _personService = personService;

            // The commands are created once here. Those that pass Configuration read it when
            // tapped, not when they are built.
            ProfileCommand = new Command(
                () =>
                {
                    CoreMethods.PushPageModel<ProfilePageModel>(Configuration);
                });

            SettingsCommand = new Command(
                () =>
                {
                    CoreMethods.PushPageModel<SettingsPageModel>(Configuration);
                });

            UpgradeCommand = new Command(async () =>
            {
                string link = string.Empty;
                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    link = "https://play.google.com/store/apps/details?id=com.example.app";
                }
                else if (DeviceInfo.Platform == DevicePlatform.iOS)
                {
                    link = "https://apps.apple.com/us/app/example-app/id000000000";
                }

                // External hands the link to the system, so the store app can open it. Menu links
                // use SystemPreferred instead.
                await Browser.OpenAsync(link, BrowserLaunchMode.External);
            });

            EmergencyCommand = new Command(
                () =>
                {
                    CoreMethods.PushPageModel<EmergencyPageModel>();
                });

            NewsItemCommand = new Command<DashboardItem>(
                item =>
                {
                    CoreMethods.PushPageModel<NewsItemPageModel>(item.Id);
                });

            MenuItemSelected = new Command<AppMenuItemView>(
                async (item) =>
                {
                    switch (item.Type)
                    {
                        case AppMenuTypes.Profile:
                            CoreMethods.PushPageModel<ProfilePageModel>(Configuration);
                            break;
                        case AppMenuTypes.HallPasses:
                            CoreMethods.PushPageModel<HallPassPageModel>(Configuration);
                            break;
                        case AppMenuTypes.Activities:
                            CoreMethods.PushPageModel<SchoolActivitiesPageModel>();
                            break;
                        case AppMenuTypes.Events:
                            CoreMethods.PushPageModel<SchoolEventsTodayPageModel>();
                            break;
                        case AppMenuTypes.Interventions:
                            CoreMethods.PushPageModel<SchoolInterventionsTodayPageModel>(Configuration);
                            break;
                        case AppMenuTypes.InterventionSignUps:
                            CoreMethods.PushPageModel<MyInterventionSignUpsPageModel>(Configuration);
                            break;
                        case AppMenuTypes.FlexSessions:
                            CoreMethods.PushPageModel<SchoolFlexSessionsTodayPageModel>(Configuration);
                            break;
                        case AppMenuTypes.FlexSessionSignUps:
                            CoreMethods.PushPageModel<MyFlexSessionSignUpsPageModel>(Configuration);
                            break;
                        case AppMenuTypes.Surveys:
                            CoreMethods.PushPageModel<MySurveysPageModel>();
                            break;
                        case AppMenuTypes.Voting:
                            CoreMethods.PushPageModel<MyPollsPageModel>();
                            break;
                        case AppMenuTypes.Leaderboards:
                            CoreMethods.PushPageModel<LeaderboardsPageModel>(Configuration);
                            break;
                        case AppMenuTypes.CustomLink:
                            await Browser.OpenAsync(new Uri(item.Link), BrowserLaunchMode.SystemPreferred);
                            break;
                        case AppMenuTypes.SchoolWebPage:
                            // The school is looked up at tap time, and its page name is added to
                            // the end of the base address.
                            School school = await _schoolService.GetSchool(Settings.SchoolCode);
                            await Browser.OpenAsync(new Uri($"{AppConstants.SchoolWebPageBaseUri}{school.PageName}"), BrowserLaunchMode.SystemPreferred);
                            break;
                        case AppMenuTypes.Store:
                            School school1 = await _schoolService.GetSchool(Settings.SchoolCode);
                            await Browser.OpenAsync($"{AppConstants.SchoolStoreBaseUri}{school1.PageName}", BrowserLaunchMode.SystemPreferred);
                            break;
                    }
                });

            NotificationsCommand = new Command(
                () =>
                {
                    CoreMethods.PushPageModel<NotificationsPageModel>();
                });
        }

        public AppConfigurationView Configuration
        {
            get => _configuration;
            set
            {
                // Every property skips notification when the value is unchanged. For collections
                // and commands this compares references, so a new collection always notifies, even
                // with the same contents.
                if (Equals(_configuration, value))
                {
                    return;
                }

                _configuration = value;
                NotifyPropertyChanged();
            }
        }

        public PersonView Person
        {
            get => _person;
            set
            {
                if (Equals(_person, value))
                {
                    return;
                }

                _person = value;
                NotifyPropertyChanged();
            }
        }

        public bool ShowVersionWarning
        {
            get => _showVersionWarning;
            set
            {
                if (Equals(_showVersionWarning, value))
                {
                    return;
                }

                _showVersionWarning = value;
                NotifyPropertyChanged();
            }
        }

        public bool ShowPoints
        {
            get => _showPoints;
            set
            {
                if (Equals(_showPoints, value))
                {
                    return;
                }

                _showPoints = value;
                NotifyPropertyChanged();
            }
        }

        public bool HasUnreadNotifications
        {
            get => _hasUnreadNotifications;
            set
            {
                if (Equals(_hasUnreadNotifications, value))
                {
                    return;
                }

                _hasUnreadNotifications = value;
                NotifyPropertyChanged();
            }
        }

        public int UnreadNotificationCount
        {
            get => _unreadNotificationCount;
            set
            {
                if (Equals(_unreadNotificationCount, value))
                {
                    return;
                }

                _unreadNotificationCount = value;
                NotifyPropertyChanged();
            }
        }

        public bool EnableCarouselLoop
        {
            get => _enableCarouselLoop;
            set
            {
                if (Equals(_enableCarouselLoop, value))
                {
                    return;
                }

                _enableCarouselLoop = value;
                NotifyPropertyChanged();
            }
        }

        public ObservableCollection<DashboardItem> DashboardItems
        {
            get => _dashboardItems;
            set
            {
                if (Equals(_dashboardItems, value))
                {
                    return;
                }

                _dashboardItems = value;
                NotifyPropertyChanged();
            }
        }

        public ObservableCollection<AppMenuItemView> MenuItems
        {
            get => _menuItems;
            set
            {
                if (Equals(_menuItems, value))
                {
                    return;
                }

                _menuItems = value;
                NotifyPropertyChanged();
            }
        }

        private bool _isInitializing;

        /// <summary>
        /// A tab switch raises both appearing hooks: the second returns while the first runs, as two
        /// runs at once would replace the stored school data side by side.
        /// </summary>
        private async Task InitializePageOnce()
        {
            if (_isInitializing)
            {
                return;
            }

            _isInitializing = true;
            try
            {
                await InitializePage();
            }
            finally
            {
                _isInitializing = false;
            }
        }

        /// <summary>
        /// Both appearing hooks rerun the full initialisation, so the dashboard and menu are
        /// rebuilt on every appearance. Because the method is async void, callers do not wait for
        /// it. base.ViewTabIsAppearing runs only after initialisation completes.
        /// </summary>
        public override async void ViewTabIsAppearing()
        {
            await InitializePageOnce();

            base.ViewTabIsAppearing();
        }

        public override async void ViewIsAppearing()
        {
            await InitializePageOnce();
        }

        public override void ViewIsDisappearing()
        {
            base.ViewIsDisappearing();
        }

        private AppMenuItemView _selectedMenuItem;
        /// <summary>
        /// The setter clears the selection straight after it is raised. The list then shows no
        /// highlight, and tapping the same item again counts as a new change. The command gets the
        /// captured value, not the cleared field.
        /// </summary>
        public AppMenuItemView SelectedMenuItem
        {
            get => _selectedMenuItem;
            set
            {
                if (Equals(_selectedMenuItem, value))
                {
                    return;
                }

                _selectedMenuItem = value;
                NotifyPropertyChanged();

                if (value != null)
                {
                    _selectedMenuItem = null;
                    NotifyPropertyChanged();

                    MenuItemSelected.Execute(value);
                }
            }
        }

        private bool _hasInitialized = false;
        public bool HasInitialized
        {
            get => _hasInitialized;
            // Only code in this assembly can set this flag, so bindings can read it but not change
            // it.
            internal set
            {
                if (_hasInitialized == value)
                {
                    return;
                }

                _hasInitialized = value;
                NotifyPropertyChanged();
            }
        }

        private ICommand _emergencyCommand;
        public ICommand EmergencyCommand
        {
            get => _emergencyCommand;
            set
            {
                if (Equals(_emergencyCommand, value))
                {
                    return;
                }

                _emergencyCommand = value;
                NotifyPropertyChanged();
            }
        }

        private ICommand _newsItemCommand;
        public ICommand NewsItemCommand
        {
            get => _newsItemCommand;
            set
            {
                if (Equals(_newsItemCommand, value))
                {
                    return;
                }

                _newsItemCommand = value;
                NotifyPropertyChanged();
            }
        }

        private ICommand _profileCommand;
        public ICommand ProfileCommand
        {
            get => _profileCommand;
            set
            {
                if (Equals(_profileCommand, value))
                {
                    return;
                }

                _profileCommand = value;
                NotifyPropertyChanged();
            }
        }

        private ICommand _settingsCommand;
        public ICommand SettingsCommand
        {
            get => _settingsCommand;
            set
            {
                if (Equals(_settingsCommand, value))
                {
                    return;
                }

                _settingsCommand = value;
                NotifyPropertyChanged();
            }
        }

        private ICommand _upgradeCommand;
        public ICommand UpgradeCommand
        {
            get => _upgradeCommand;
            set
            {
                if (Equals(_upgradeCommand, value))
                {
                    return;
                }

                _upgradeCommand = value;
                NotifyPropertyChanged();
            }
        }

        private ICommand _menuItemSelected;
        public ICommand MenuItemSelected
        {
            get => _menuItemSelected;
            protected set
            {
                if (Equals(_menuItemSelected, value))
                {
                    return;
                }

                _menuItemSelected = value;
                NotifyPropertyChanged();
            }
        }

        private ICommand _notificationsCommand;
        public ICommand NotificationsCommand
        {
            get => _notificationsCommand;
            set
            {
                if (Equals(_notificationsCommand, value))
                {
                    return;
                }

                _notificationsCommand = value;
                NotifyPropertyChanged();
            }
        }
    }
}
