/*
 * Shows behavior summaries fetched from IPersonService, grouped by school year, with no item
 * selection or onward navigation. Init takes the AppConfigurationView passed in. Every time the
 * view appears, ViewIsAppearing sets the title from that configuration's BehaviorsLabel and calls
 * LoadData. LoadData hands the fetched list to DisplayBehaviors, which fills BehaviorsGrouped and
 * toggles ShowBehaviors and ShowDefault between the list and the empty-state view. RefreshCommand
 * reloads through ForceLoadData, which checks connectivity first and only shows a toast when
 * offline.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Controls.UserDialogs.Maui;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;

namespace MellaLio.Mobile
{
    public class MyBehaviorsViewPageModel : BasePageModel
    {
        private readonly IPersonService _personService;
        private readonly IRegistrationService _registrationService;

        /// <summary>
        /// Constructor
        /// </summary>
        public MyBehaviorsViewPageModel(IPersonService personService, IRegistrationService registrationService)
        {
            _personService = personService;
            _registrationService = registrationService;

            // IsRefreshing stays true until ForceLoadData completes, so the bound indicator covers
            // the whole reload.
            RefreshCommand = new Command(async () =>
            {
                IsRefreshing = true;
                await ForceLoadData();
                IsRefreshing = false;
            });
        }

        #region Bindings

        private string pageTitle;
        public string PageTitle
        {
            get
            {
                return pageTitle;
            }
            set
            {
                // The comparison is ordinal, so a title that differs only in letter case still
                // notifies.
                if (string.Equals(pageTitle, value, StringComparison.Ordinal))
                {
                    return;
                }
                pageTitle = value;
                NotifyPropertyChanged(nameof(PageTitle));
            }
        }

        private bool isRefreshing;
        public bool IsRefreshing
        {
            get
            {
                return isRefreshing;
            }
            set
            {
                if (isRefreshing == value)
                {
                    return;
                }
                isRefreshing = value;
                NotifyPropertyChanged(nameof(IsRefreshing));
            }
        }

        private ObservableCollection<Grouping<string, BehaviorOccurrenceSummaryView>> behaviorsGrouped;
        public ObservableCollection<Grouping<string, BehaviorOccurrenceSummaryView>> BehaviorsGrouped
        {
            get
            {
                return behaviorsGrouped;
            }
            set
            {
                if (Equals(behaviorsGrouped, value))
                {
                    return;
                }
                behaviorsGrouped = value;
                NotifyPropertyChanged(nameof(BehaviorsGrouped));
            }
        }

        private bool showBehaviors;
        public bool ShowBehaviors
        {
            get
            {
                return showBehaviors;
            }
            set
            {
                if (showBehaviors == value)
                {
                    return;
                }
                showBehaviors = value;
                NotifyPropertyChanged(nameof(ShowBehaviors));
            }
        }

        private bool showDefault;
        public bool ShowDefault
        {
            get
            {
                return showDefault;
            }
            set
            {
                if (showDefault == value)
                {
                    return;
                }
                showDefault = value;
                NotifyPropertyChanged(nameof(ShowDefault));
            }
        }

        #endregion

        #region IBaseViewModel Implementation

        /// <summary>
        /// Passing no argument leaves occurrences null, which selects the empty-state branch.
        /// </summary>
        private void DisplayBehaviors(List<BehaviorOccurrenceSummaryView> occurrences = null)
        {
            if (occurrences.IsNotNullOrEmpty())
            {
                // The year sort is descending and the behavior-name sort ascending. GroupBy emits
                // groups in first-seen order of the uppercased year, keeping the sorted order
                // inside each group. For example, (2024, Tardy), (2023, Absent), (2024, Absent)
                // give group 2024 with Absent then Tardy, followed by group 2023 with Absent.
                var groups = occurrences
                    .OrderByDescending(behavior => behavior.SchoolYearName)
                    .ThenBy(behavior => behavior.BehaviorName)
                    .ThenBy(behavior => behavior.SchoolYearName.ToUpper())
                    .GroupBy(behavior => behavior.SchoolYearName.ToUpper())
                    .Select(behaviorGroup => new Grouping<string, BehaviorOccurrenceSummaryView>(behaviorGroup.Key, behaviorGroup));

                BehaviorsGrouped = new ObservableCollection<Grouping<string, BehaviorOccurrenceSummaryView>>(groups);

                ShowDefault = false;
                ShowBehaviors = true;
            }
            else
            {
                // Each branch clears one flag before setting the other, so both views are never
                // flagged visible at once. BehaviorsGrouped keeps its previous groups here; they
                // are hidden only through ShowBehaviors.
                ShowBehaviors = false;
                ShowDefault = true;
            }
        }

        /// <summary>
        /// Use this method to load data without checking local copy of data.
        /// </summary>
        private async Task ForceLoadData()
        {
            // When offline, a refresh only shows a two-second toast, so whatever is displayed
            // stays as it is.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                UserDialogs.Instance.ShowToast(new ToastConfig()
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
                // When loading offline, the popup is awaited first, and then DisplayBehaviors with
                // no list shows the empty state.
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet(), true);
                DisplayBehaviors();
                return;
            }

            try
            {
                // IsBusy is reset in finally, so it is turned off on every exit, including the
                // catch.
                CurrentPage.IsBusy = true;
                var behaviors = await _personService.GetRemoteBehaviorsSummary();
                switch (behaviors.Response)
                {
                    case RemoteDataResultTypes.Unauthorized:
                        // User not authorized:reg/login with new pin
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized(), true);
                        // After the reset, the break skips DisplayBehaviors, so the visibility
                        // flags keep their current values.
                        await _registrationService.ResetSchoolRegistration(this);
                        break;
                    case RemoteDataResultTypes.AppUpdateRequired:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired(), true);
                        DisplayBehaviors();
                        break;
                    case RemoteDataResultTypes.Error:
                        {
                            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.GeneralError(), true);
                            DisplayBehaviors();
                        }
                        break;
                    // Any response value not matched above is treated as success.
                    default:
                        DisplayBehaviors(behaviors.Items);
                        break;
                }
            }
            catch (Exception)
            {
                // Exceptions from the fetch or from grouping show the NotAvailable message and
                // switch to the empty state.
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable(), true);
                DisplayBehaviors();
            }
            finally
            {
                CurrentPage.IsBusy = false;
            }
        }

        public override void Init(object initData)
        {
            if (initData != null)
            {
                // initData must be an AppConfigurationView, because the cast is direct. When
                // initData is null, the page pops itself and Configuration is never set.
                Configuration = (AppConfigurationView)initData;
            }
            else
            {
                CoreMethods.PopPageModel(false, true);
            }
        }

        /// <summary>
        /// Called by the IoC framework after the ViewModel's View Appears
        /// </summary>
        public override async void ViewIsAppearing()
        {
            // There is no first-appearance check and no call to base.ViewIsAppearing, so the title
            // is rebuilt and the summaries are fetched again on every appearance.
            PageTitle = $"My {Configuration.BehaviorsLabel}";
            await LoadData();
        }

		/// <summary>
		/// Set by Init and read by ViewIsAppearing to build the page title.
		/// </summary>
		AppConfigurationView configuration;
		public AppConfigurationView Configuration
		{
			get
			{
				return configuration;
			}
			set
			{
				if (Equals(configuration, value))
				{
					return;
				}
				configuration = value;
				NotifyPropertyChanged(nameof(Configuration));
			}
		}

        private ICommand refreshCommand;
        public ICommand RefreshCommand
        {
            get
            {
                return refreshCommand;
            }
            set
            {
                if (Equals(refreshCommand, value))
                {
                    return;
                }
                refreshCommand = value;
                NotifyPropertyChanged(nameof(RefreshCommand));
            }
        }

        #endregion

    }
}
