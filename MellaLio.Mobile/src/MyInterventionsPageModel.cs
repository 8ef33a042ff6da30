/*
 * Backs a page summarising the interventions the current person attends, with a title and
 * placeholder text built from the configured interventions label. Data from the person service's
 * intervention summary is sorted by name into InterventionsSummary. On failure or when the data is
 * empty, it is replaced by a single placeholder row. The first load happens on appearance while
 * HasAppeared is false, and pull-to-refresh reloads later. Both paths depend on Configuration,
 * which Init takes from the navigation data. Commands open the sign-ups list, the add-sign-ups
 * page, or the attendance page for a tapped summary.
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
    public class MyInterventionsPageModel : BasePageModel
    {
        private readonly IRegistrationService _registrationService;
        private readonly IPersonService _personService;

        /// <summary>
        /// Backing fields for the bindable properties; setters raise change notifications only when
        /// the value actually changes, and PageTitle compares strings ordinally.
        /// </summary>
        bool isRefreshing;
        string pageTitle;
        ObservableCollection<InterventionAttendeeSummaryView> interventionsSummary;
        AppConfigurationView configuration;
        InterventionAttendeeSummaryView _selectedSummary;
        ICommand refreshCommand;
        ICommand mySignUpsCommand;
        ICommand addSignUpsCommand;
        ICommand summarySelected;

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

        public string PageTitle
        {
            get => pageTitle;
            set
            {
                if (string.Equals(pageTitle, value, StringComparison.Ordinal))
                    return;
                pageTitle = value;
                NotifyPropertyChanged();
            }
        }

        public ObservableCollection<InterventionAttendeeSummaryView> InterventionsSummary
        {
            get => interventionsSummary;
            set
            {
                if (Equals(interventionsSummary, value))
                {
                    return;
                }

                interventionsSummary = value;
                NotifyPropertyChanged();
            }
        }

        public AppConfigurationView Configuration
        {
            get => configuration;
            set
            {
                if (Equals(configuration, value))
                {
                    return;
                }

                configuration = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Placeholder text follows the configured label in lower case, so a label of "Clubs" gives
        /// "No clubs"; Configuration must already be set by Init.
        /// </summary>
        private List<InterventionAttendeeSummaryView> DefaultList() => new List<InterventionAttendeeSummaryView>() { new InterventionAttendeeSummaryView { InterventionName = $"No {Configuration.InterventionsLabel.ToLower()}", IsDefault = true } };

        private void DisplayInterventions(List<InterventionAttendeeSummaryView> interventions = null)
        {
            // The title is rebuilt on every display, including the error paths, so "Clubs" becomes
            // "My Clubs" even when only the placeholder is shown.
            PageTitle = $"My {Configuration.InterventionsLabel}";

            // A null or empty list, as when called without arguments, falls back to the
            // placeholder row flagged IsDefault.
            if (interventions.IsNotNullOrEmpty())
            {
                // Ordered by intervention name only, with no date keys.
                InterventionsSummary = new ObservableCollection<InterventionAttendeeSummaryView>(interventions.OrderBy(x => x.InterventionName));
            }
            else
            {
                InterventionsSummary = new ObservableCollection<InterventionAttendeeSummaryView>(DefaultList());
            }

            return;
        }

        /// <summary>
        /// Pull-to-refresh path: when offline it shows a two-second toast and keeps the current
        /// list and title rather than showing the placeholder.
        /// </summary>
        private async Task ForceLoadData()
        {
            if(Connectivity.NetworkAccess != NetworkAccess.Internet)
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

        /// <summary>
        /// Fetches the summary and maps each result type to a screen state; every branch except
        /// Unauthorized finishes by calling DisplayInterventions, which also sets PageTitle.
        /// </summary>
        private async Task LoadData()
        {
            // This check runs before the try block, so the busy flag is never raised here.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet());
                DisplayInterventions();
                return;
            }

            try
            {
                // Cleared in finally, whichever branch runs or if anything throws.
                CurrentPage.IsBusy = true;

                var response = await _personService.GetRemoteInterventionSummary();
                switch (response.Response)
                {
                    case RemoteDataResultTypes.Unauthorized:
                        {
                            // An unauthorized result shows its popup and then hands this page
                            // model to the registration service for a school registration reset,
                            // leaving the list and title as they were.
                            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized());

                            await _registrationService.ResetSchoolRegistration(this);
                        }
                        break;
                    case RemoteDataResultTypes.AppUpdateRequired:
                        {
                            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired());
                            DisplayInterventions();
                        }
                        break;
                    case RemoteDataResultTypes.Error:
                        {
                            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.GeneralError());
                            DisplayInterventions();
                        }
                        break;
                    default:
                        // Any result type not listed above is treated as success, and empty or
                        // null Items still produce the placeholder.
                        DisplayInterventions(response.Items);
                        break;
                }
            }
            catch (Exception)
            {
                // Exceptions from the fetch or from the popups are reported as not available, and
                // then the placeholder is displayed.
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable());

                DisplayInterventions();
            }
            finally
            {
                CurrentPage.IsBusy = false;
            }
            return;
        }

        public MyInterventionsPageModel(IPersonService personService, IRegistrationService registrationService)
        {
            _personService = personService;
            _registrationService = registrationService;

            // The refresh indicator stays on until ForceLoadData returns, whether it loaded data
            // or stopped early because the device was offline.
            RefreshCommand = new Command(async () =>
            {
                IsRefreshing = true;
                await ForceLoadData();
                IsRefreshing = false;
            });


            // Both navigation commands pass on the configuration received in Init as navigation
            // data.
            MySignUpsCommand = new Command(() =>
            {
                this.CoreMethods.PushPageModel<MyInterventionSignUpsPageModel>(Configuration);
            });

            AddSignUpsCommand = new Command(() =>
            {
                this.CoreMethods.PushPageModel<InterventionUpcomingSignUpsPageModel>(Configuration);
            });

            // The IsDefault placeholder row ignores taps; real summaries open the attendance page
            // with that summary.
            SummarySelected = new Command<InterventionAttendeeSummaryView>((intervention) =>
            {
                if (intervention.IsDefault)
                {
                    return;
                }

                this.CoreMethods.PushPageModel<MyInterventionAttendancePageModel>(intervention);
            });
        }

        /// <summary>
        /// Navigation data must be an AppConfigurationView; null makes the page pop itself, and
        /// another type makes the cast throw.
        /// </summary>
        public override void Init(object initData)
        {
            if (initData != null)
            {
                Configuration = (AppConfigurationView)initData;
            }
            else
            {
                CoreMethods.PopPageModel();
            }
        }

        /// <summary>
        /// Loads only when HasAppeared is false, unlike the sign-ups page, which reloads on every
        /// appearance; the load finishes before the base appearing logic runs.
        /// </summary>
        public override async void ViewIsAppearing()
        {
            if(!HasAppeared)
            {
                await LoadData();
            }

            base.ViewIsAppearing();
        }

        public InterventionAttendeeSummaryView SelectedSummary
        {
            get
            {
                return _selectedSummary;
            }
            set
            {
                if (Equals(_selectedSummary, value))
                    return;
                _selectedSummary = value;
                NotifyPropertyChanged();

                // The selection is reset to null and announced again before the command runs, so
                // the list drops its highlight and the Equals guard lets the same summary be
                // tapped again.
                if (value != null)
                {
                    _selectedSummary = null;
                    NotifyPropertyChanged("SelectedSummary");
                    SummarySelected.Execute(value);
                }
            }
        }


        /// <summary>
        /// RefreshCommand has a public setter, while the other three command setters are protected.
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

        public ICommand MySignUpsCommand
        {
            get { return mySignUpsCommand; }
            protected set
            {
                if (Equals(mySignUpsCommand, value))
                    return;
                mySignUpsCommand = value;
                NotifyPropertyChanged();
            }
        }

        public ICommand AddSignUpsCommand
        {
            get { return addSignUpsCommand; }
            protected set
            {
                if (Equals(addSignUpsCommand, value))
                    return;
                addSignUpsCommand = value;
                NotifyPropertyChanged();
            }
        }

        public ICommand SummarySelected
        {
            get { return summarySelected; }
            protected set
            {
                if (Equals(summarySelected, value))
                    return;
                summarySelected = value;
                NotifyPropertyChanged();
            }
        }
    }
}
