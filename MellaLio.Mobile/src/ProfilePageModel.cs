/*
 * Backs a student profile page: it shows the signed-in person's name, optional point totals and
 * star rank, and a menu built from the school's app configuration. Init stores that configuration.
 * Each time the view appears, the page does a quiet remote refresh if logged in, then rebuilds its
 * state from local settings and services. The refresh command forces a full refresh behind a
 * loading dialog, which also rechecks the school configuration. Menu taps reach the
 * MenuItemSelected command through the SelectedMenuItem setter, and that command pushes the
 * matching page.
 */
using Controls.UserDialogs.Maui;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Models.Enums;
using MellaLio.Mobile.Services;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace MellaLio.Mobile
{
	public class ProfilePageModel : BasePageModel
	{
		private readonly IRegistrationService _registrationService;
		private readonly ISchoolService _schoolService;
		private readonly IPersonService _personService;

		public ProfilePageModel(IRegistrationService registrationService, ISchoolService schoolService, IPersonService personService)
		{
			_registrationService = registrationService;
			_schoolService = schoolService;
			_personService = personService;

			// Fetches remote data first, including the school configuration check, so that
			// InitializePage then rebuilds from the values just refreshed.
			RefreshCommand = new Command(async () => {
				await ForceRemoteDataUpdates();
				await InitializePage();
			});

			BackCommand = new Command(() => CoreMethods.PopPageModel(false, true));

			GroupsCommand = new Command(() => CoreMethods.PushPageModel<GroupListPageModel>(Configuration, false, true));
			PeriodsCommand = new Command(() => CoreMethods.PushPageModel<PeriodPointsPageModel>(true));

			// Behaviors, Interventions and Flex pass the current Configuration to the next page,
			// while the other entries pass only true. Menu types with no case here do nothing.
			MenuItemSelected = new Command<NavigationItem>(item => {
				switch (item.Type)
				{
					case NavigationItemType.HealthCheck:
						CoreMethods.PushPageModel<HealthCheckPageModel>(true);
					break;
					case NavigationItemType.Classes:
						CoreMethods.PushPageModel<MyClassesPageModel>(true);
					break;
					case NavigationItemType.Activities:
						CoreMethods.PushPageModel<MyActivitiesPageModel>(true);
					break;
					case NavigationItemType.Events:
						CoreMethods.PushPageModel<MyEventsPageModel>(true);
					break;
					case NavigationItemType.Tickets:
						CoreMethods.PushPageModel<MyTicketsPageModel>(true);
					break;
					case NavigationItemType.Purchases:
						CoreMethods.PushPageModel<MyPurchasesPageModel>(true);
					break;
					case NavigationItemType.Behaviors:
						// ShowBehaviorDetail chooses between the detailed behaviors page and the
						// view-only one.
						if (Configuration.ShowBehaviorDetail)
						{
							CoreMethods.PushPageModel<MyBehaviorsPageModel>(Configuration, false, true);
						}
						else
						{
							CoreMethods.PushPageModel<MyBehaviorsViewPageModel>(Configuration, false, true);
						}
					break;
					case NavigationItemType.Interventions:
						CoreMethods.PushPageModel<MyInterventionsPageModel>(Configuration, false, true);
					break;
					case NavigationItemType.Flex:
						CoreMethods.PushPageModel<MyFlexSessionsPageModel>(Configuration, false, true);
					break;
				}
			});
		}

		/// <summary>
		/// The page needs an AppConfigurationView. Without one it pops itself at once, because
		/// InitializePage and the menu command read Configuration.
		/// </summary>
		public override void Init(object initData)
		{
			if (initData != null)
			{
				Configuration = (AppConfigurationView)initData;
			}
			else
			{
				CoreMethods.PopPageModel(false, true);
			}
		}

		/// <summary>
		/// Passing false skips the school configuration check, so showing the page only refreshes
		/// points. InitializePage runs even when not logged in or offline, using whatever is stored
		/// locally.
		/// </summary>
		public override async void ViewIsAppearing()
		{
			// quiet
			if (Settings.IsLoggedIn)
			{
				await GetRemoteDataUpdates(false);
			}
			await InitializePage();
		}

		public override void ViewIsDisappearing() => base.ViewIsDisappearing();

		#region Methods

		/// <summary>
		/// Returns quietly when there is no internet connection. Otherwise it sets the busy flag
		/// and always clears it in finally. Any result of Unauthorized, AppUpdateRequired or Error
		/// shows a popup and stops the rest of the work. Unauthorized also resets the school
		/// registration. Any other result lets the method carry on.
		/// </summary>
		private async Task GetRemoteDataUpdates(bool checkSchoolConfiguration = false)
		{
			if (Connectivity.NetworkAccess != NetworkAccess.Internet)
			{
				return;
			}
            try
            {
                CurrentPage.IsBusy = true;
                if (checkSchoolConfiguration)
                {
					// get configuration
                    var configurationChangeDate = await _schoolService.GetConfigurationChangeDate();
                    // School data is fetched again only when the server reports a newer
                    // configuration change date than the stored one, or when this is the first
                    // launch of the current app version.
                    if (configurationChangeDate > Settings.ConfigurationChangeDate || VersionTracking.Default.IsFirstLaunchForCurrentVersion)
                    {
                        var response = await _schoolService.GetRemoteSchoolData(Settings.SchoolCode, AppInfo.VersionString, false);
                        switch (response)
                        {
                            case RemoteDataResultTypes.Unauthorized:
								await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized(), true);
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
                }

                // The elapsed minutes are truncated to an int before comparing. For example, 9.9
                // minutes becomes 9, so the points call is skipped until a full 10 minutes have
                // passed since Settings.LastPointsCheck.
                if ((int)DateTime.UtcNow.Subtract(Settings.LastPointsCheck).TotalMinutes >= 10)
                {
                    // only make remote api call if not gotten points in the last 10 minutes
                    var points = await _personService.GetRemotePointsSummary();
                    // The summary is only checked for error results here. InitializePage reads the
                    // point values from Settings, not from this response.
                    switch (points.Response)
                    {
                        case RemoteDataResultTypes.Unauthorized:
							await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized(), true);
							await _registrationService.ResetSchoolRegistration(this);
                            return;
                        case RemoteDataResultTypes.AppUpdateRequired:
                            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired(), true);
                            return;
						case RemoteDataResultTypes.Error:
							await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.GeneralError(), true);
							return;
					}
                }
            }
            catch(Exception)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable(), true);
            }
			finally
            {
                CurrentPage.IsBusy = false;
            }
		}

		private async Task ForceRemoteDataUpdates()
		{
			// The loading dialog is disposed, and so closed, once the forced update finishes or
			// throws.
			using (UserDialogs.Instance.Loading(string.Empty, null, true, null, null))
			{
				await GetRemoteDataUpdates(true).ConfigureAwait(false);
			}
		}

		/// <summary>
		/// Rebuilds all bound state from Configuration, the local person record, Settings and the
		/// school record. A null Configuration sends navigation back to the root instead.
		/// </summary>
		private async Task InitializePage()
		{
			if (Configuration.IsNull())
			{
				CoreMethods.PopToRoot(false);
				return;
			}

			var person = await _personService.GetLocalPersonView(Settings.SchoolCode);
            if (person.IsNull())
            {
                NameDisplay = string.Empty;
            }
            else
            {
                NameDisplay = person.NameDisplay;
            }


            // All three flags are reset first. Without this, values from an earlier run would stay
            // after the configuration changes. Exactly one of ShowIndividualPoints and
            // ShowGroupsOnly ends up true.
            ShowIndividualPoints = false;
			ShowGroupsOnly = false;
			ShowStarRank = false;
			if (Configuration.ShowPoints)
			{
				ShowIndividualPoints = true;

				AvailablePoints = Settings.AvailablePoints;
				PointsEarned = Settings.TotalPoints;

				// Star rank is shown only when points are shown too. With ShowPoints false,
				// ShowStarRank stays false whatever ShowStarRank in the configuration says.
				if (Configuration.ShowStarRank)
				{
					ShowStarRank = true;
					StarRank = Settings.StarRank;
				}
			}
			else
			{
				ShowGroupsOnly = true;
			}

			// Menu order is fixed: health check and classes if enabled, then activities, events
			// and tickets always, then behaviors, flex and interventions if enabled, then
			// purchases last.
			var menuItems = new List<NavigationItem>();

			if (Configuration.ShowHealthCheckCompletion)
			{
				menuItems.Add(new NavigationItem
				{
					Type = NavigationItemType.HealthCheck,
					Name = "Health Check",
					Icon = "\uf5f8",
				});
			}
			if (Configuration.ShowClasses)
			{
				menuItems.Add(new NavigationItem
				{
					Type = NavigationItemType.Classes,
					Name = "My Classes",
					Icon = "\uf51c",
				});
			}

			menuItems.Add(new NavigationItem
			{
				Type = NavigationItemType.Activities,
				Name = "My Activities",
				Icon = "\uf675",
			});

			menuItems.Add(new NavigationItem
			{
				Type = NavigationItemType.Events,
				Name = "My Events",
				Icon = "\uf133",
			});

			menuItems.Add(new NavigationItem
			{
				Type = NavigationItemType.Tickets,
				Name = "My Tickets",
				Icon = "\ue658",
			});

            // The labels for behaviors, flex sessions and interventions come from the
            // configuration. For example, a BehaviorsLabel of "Awards" gives "My Awards".
            if (Configuration.ShowBehaviors)
            {
                menuItems.Add(new NavigationItem
                {
                    Type = NavigationItemType.Behaviors,
                    Name = $"My {Configuration.BehaviorsLabel}",
                    Icon = "\uf087",
                });
            }

            if (Configuration.ShowFlexSessionAttendance)
            {
                menuItems.Add(new NavigationItem
                {
                    Type = NavigationItemType.Flex,
                    Name = $"My {Configuration.FlexSessionsLabel}",
                    Icon = "\uf017",
                });
            }

            if (Configuration.ShowInterventionAttendance)
            {
                menuItems.Add(new NavigationItem
                {
                    Type = NavigationItemType.Interventions,
                    Name = $"My {Configuration.InterventionsLabel}",
                    Icon = "\uf1cd",
                });
            }

            var school = await _schoolService.GetSchool(Settings.SchoolCode);
            // Purchases appears only when a local school record exists for the stored school code
            // and has its store enabled.
            if (school.IsNotNull() && school.IsStoreEnabled)
            {
                menuItems.Add(new NavigationItem
                {
                    Type = NavigationItemType.Purchases,
                    Name = "My Purchases",
                    Icon = "$",
                });
            }

            // The whole collection is replaced in one assignment, so bindings get a single change
            // notification instead of one per item.
            MenuItems = new ObservableCollection<NavigationItem>(menuItems);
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

		public string NameDisplay
		{
			get => _nameDisplay;
			set
			{
				if (string.Equals(_nameDisplay, value, StringComparison.Ordinal))
				{
					return;
				}
				_nameDisplay = value;
				NotifyPropertyChanged();
			}
		}

		public ObservableCollection<NavigationItem> MenuItems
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

		public bool ShowIndividualPoints
		{
			get => _showIndividualPoints;
			set
			{
				if (_showIndividualPoints == value)
				{
					return;
				}
				_showIndividualPoints = value;
				NotifyPropertyChanged();
			}
		}

		public bool ShowGroupsOnly
		{
			get => _showGroupsOnly;
			set
			{
				if (_showGroupsOnly == value)
				{
					return;
				}
				_showGroupsOnly = value;
				NotifyPropertyChanged();
			}
		}

		public bool ShowStarRank
		{
			get => _showStarRank;
			set
			{
				if (_showStarRank == value)
				{
					return;
				}
				_showStarRank = value;
				NotifyPropertyChanged();

			}
		}

		/// <summary>
		/// Also raises a change for AvailablePointsDisplay, because that text is computed from this
		/// value.
		/// </summary>
		public int AvailablePoints
		{
			get => _availablePoints;
			set
			{
				if (_availablePoints == value)
				{
					return;
				}
				_availablePoints = value;
				NotifyPropertyChanged(nameof(AvailablePointsDisplay));
				NotifyPropertyChanged();
			}
		}

		/// <summary>
		/// Also raises a change for PointsEarnedDisplay for the same reason.
		/// </summary>
		public int PointsEarned
		{
			get => _pointsEarned;
			set
			{
				if (_pointsEarned == value)
				{
					return;
				}
				_pointsEarned = value;
				NotifyPropertyChanged(nameof(PointsEarnedDisplay));
				NotifyPropertyChanged();
			}
		}

		public int StarRank
		{
			get => _starRank;
			set
			{
				if (_starRank == value)
				{
					return;
				}
				_starRank = value;
				NotifyPropertyChanged();
			}
		}

		/// <summary>
		/// Uses the singular only for exactly 1, for example "1 Point " and "0 Points ". The
		/// trailing space is part of the text.
		/// </summary>
		public string AvailablePointsDisplay => AvailablePoints == 1 ? "1 Point " : $"{AvailablePoints} Points ";

		public string PointsEarnedDisplay => PointsEarned == 1 ? "1 Point Earned " : $"{PointsEarned} Points Earned ";

		/// <summary>
		/// Works as a one-shot trigger. A non-null item is stored, then cleared back to null with a
		/// second notification, so the list selection resets and the same item can be tapped again.
		/// Only then is the command run. Setting null just stores and notifies, and nothing runs.
		/// </summary>
		public NavigationItem SelectedMenuItem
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
				if (value.IsNotNull())
				{
					_selectedMenuItem = null;
					NotifyPropertyChanged();
					MenuItemSelected.Execute(value);
				}
			}
		}

		public ICommand GroupsCommand
		{
			get => _groupsCommand;
			protected set
			{
				if (Equals(_groupsCommand, value))
				{
					return;
				}
				_groupsCommand = value;
				NotifyPropertyChanged();
			}
		}

		public ICommand PeriodsCommand
		{
			get => _periodsCommand;
			protected set
			{
				if (Equals(_periodsCommand, value))
				{
					return;
				}
				_periodsCommand = value;
				NotifyPropertyChanged();
			}
		}

		public ICommand RefreshCommand
		{
			get => _refreshCommand;
			protected set
			{
				if (Equals(_refreshCommand, value))
				{
					return;
				}
				_refreshCommand = value;
				NotifyPropertyChanged();
			}
		}
        
		public ICommand BackCommand
		{
			get => _backCommand;
			protected set
			{
				if (Equals(_backCommand, value))
				{
					return;
				}
				_backCommand = value;
				NotifyPropertyChanged();
			}
		}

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

        private AppConfigurationView _configuration;
        private string _nameDisplay;
		private ObservableCollection<NavigationItem> _menuItems;
		private bool _showIndividualPoints;
		private bool _showGroupsOnly;
		private bool _showStarRank;
		private int _availablePoints;
		private int _pointsEarned;
		private int _starRank;
		private NavigationItem _selectedMenuItem;
		private ICommand _groupsCommand;
		private ICommand _periodsCommand;
		private ICommand _refreshCommand;
		private ICommand _backCommand;
		private ICommand _menuItemSelected;
		#endregion
	}
}
