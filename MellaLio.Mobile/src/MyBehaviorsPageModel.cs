/*
 * Shows behavior summaries fetched from IPersonService, grouped by school year, and opens the
 * detail page for a tapped summary. Init takes the AppConfigurationView passed in. On the first
 * appearance, ViewIsAppearing builds the page title from that configuration's BehaviorsLabel and
 * calls LoadData. LoadData hands the result to DisplayBehaviors, which fills BehaviorsGrouped and
 * switches ShowBehaviors and ShowDefault between the list and the empty-state view. A selection
 * flows through SelectedOccurrences into the OccurrencesSelected command, which pushes
 * MyBehaviorsDetailPageModel with that summary as its init data.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Controls.UserDialogs.Maui;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;

namespace MellaLio.Mobile
{
    public class MyBehaviorsPageModel: BasePageModel
    {
        #region Constructors

        private readonly IPersonService _personService;
        private readonly IRegistrationService _registrationService;

        public MyBehaviorsPageModel(IPersonService personService, IRegistrationService registrationService)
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

            // Summaries flagged IsDefault are ignored. Any other summary becomes the init data of
            // MyBehaviorsDetailPageModel, whose Init casts it back to
            // BehaviorOccurrenceSummaryView. The push is not awaited.
            OccurrencesSelected = new Command<BehaviorOccurrenceSummaryView>(occurrenceSummary =>
            {
                if (occurrenceSummary.IsDefault)
                    return;
                
                CoreMethods.PushPageModel<MyBehaviorsDetailPageModel>(occurrenceSummary, false, true);
            });
        }

        #endregion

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
                // The comparison is ordinal, so titles that differ only in letter case still count
                // as a change and notify.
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

        private BehaviorOccurrenceSummaryView _selectedOccurrences;
        public BehaviorOccurrenceSummaryView SelectedOccurrences
        {
            get
            {
                return _selectedOccurrences;
            }
            set
            {
                if (Equals(_selectedOccurrences, value))
                {
                    return;
                }
                _selectedOccurrences = value;
                NotifyPropertyChanged(nameof(SelectedOccurrences));
                // The new selection is stored and announced, then immediately reset to null and
                // announced again before the command runs. As a result, the bound list ends with
                // no selected row. Tapping the same summary again still passes the equality check
                // above, because the stored value is null rather than that summary.
                if (value != null)
                {
                    _selectedOccurrences = null;
                    NotifyPropertyChanged(nameof(SelectedOccurrences));
                    OccurrencesSelected.Execute(value);
                }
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

        private ICommand occurrencesSelected;
        public ICommand OccurrencesSelected
        {
            get
            {
                return occurrencesSelected;
            }
            // Only this class or a subclass can replace the command; the constructor assigns the
            // navigation command.
            protected set
            {
                if (Equals(occurrencesSelected, value))
                {
                    return;
                }
                occurrencesSelected = value;
                NotifyPropertyChanged(nameof(OccurrencesSelected));
            }
        }

        #endregion

        #region IBaseViewModel Implementation

        /// <summary>
        /// The parameter defaults to null, so callers that pass nothing get the empty-state view.
        /// </summary>
        private void DisplayBehaviors(List<BehaviorOccurrenceSummaryView> occurrences = null)
        {
            if (occurrences.IsNotNullOrEmpty())
            {
                // Summaries are sorted by SchoolYearName descending, then BehaviorName ascending.
                // GroupBy keeps groups in the order each uppercased year first appears, and items
                // keep their sorted order within a group. For example, (2024, Tardy), (2023,
                // Absent), (2024, Absent) become group 2024 holding Absent then Tardy, followed by
                // group 2023 holding Absent. Years that differ only in case share one group, keyed
                // by the uppercase form.
                var groups = occurrences
                    .OrderByDescending(behavior => behavior.SchoolYearName)
                    .ThenBy(behavior => behavior.BehaviorName)
                    .ThenBy(behavior => behavior.SchoolYearName.ToUpper())
                    .GroupBy(behavior => behavior.SchoolYearName.ToUpper())
                    .Select(behaviorGroup => new Grouping<string, BehaviorOccurrenceSummaryView>(behaviorGroup.Key, behaviorGroup));

                BehaviorsGrouped = new ObservableCollection<Grouping<string, BehaviorOccurrenceSummaryView>>(groups);

                // Each branch clears one flag before setting the other, so the list and the empty
                // state are never flagged visible together between the two notifications.
                ShowDefault = false;
                ShowBehaviors = true;
            }
            else
            {
                // BehaviorsGrouped is not cleared here; the previous groups stay in the property
                // and are hidden only through the flags.
                ShowBehaviors = false;
                ShowDefault = true;
            }
        }

        /// <summary>
        /// Use this method to load data without checking local copy of data.
        /// </summary>
        private async Task ForceLoadData()
        {
            // When offline, a refresh shows a two-second toast and returns, leaving the current
            // groups and flags as they are.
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
                // When the page appears offline, the popup is awaited, and then DisplayBehaviors
                // with no list switches to the empty-state view.
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet(), true);
                DisplayBehaviors();
                return;
            }

            try
            {
                // IsBusy is cleared in finally, so every path through the switch and the catch
                // turns the busy state off.
                CurrentPage.IsBusy = true;
                var behaviors = await _personService.GetRemoteBehaviorsSummary();
                switch (behaviors.Response)
                {
                    case RemoteDataResultTypes.Unauthorized:
                        // User not authorized:reg/login with new pin
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized(), true);
                        // Unauthorized ends after the registration reset without calling
                        // DisplayBehaviors, so ShowBehaviors and ShowDefault keep their current
                        // values.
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
                    // Any response value not matched above counts as success, and its Items go
                    // straight to grouping.
                    default:
                        DisplayBehaviors(behaviors.Items);
                        break;
                }
            }
            catch (Exception)
            {
                // Exceptions from the fetch or from building the groups show the NotAvailable
                // message rather than the general error, then switch to the empty state.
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
                // The cast is direct, so initData must be an AppConfigurationView. When initData
                // is null, the page pops itself and Configuration stays unset.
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
            // Loading runs only while HasAppeared is false, so returning from the detail page does
            // not fetch again; later reloads go through RefreshCommand. base.ViewIsAppearing is
            // still called on every appearance.
            if (!HasAppeared)
            {
                // The title uses the configured label: a BehaviorsLabel of Rewards gives My
                // Rewards.
                PageTitle = $"My {Configuration.BehaviorsLabel}";
                await LoadData();
            }

            base.ViewIsAppearing();
        }

        #endregion

    }
}
