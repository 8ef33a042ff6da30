/*
 * Loads and shows the individual occurrences behind one behavior summary. Init stores the summary
 * it is given as OccurrencesSummary. Each time the view appears, LoadData passes that summary to
 * IPersonService.GetRemoteBehaviorsDetail and, on a normal response, replaces OccurrencesDetail
 * with the returned items, newest first. Failure responses show an ErrorAlertPageModel popup and
 * leave the current list in place; an Unauthorized response also resets the school registration.
 * Pull-to-refresh goes through ForceLoadData, which shows a short toast instead of a popup when
 * offline and keeps the list on screen.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Controls.UserDialogs.Maui;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;

namespace MellaLio.Mobile
{
    public class MyBehaviorsDetailPageModel : BasePageModel
    {
        private readonly IRegistrationService _registrationService;
        private readonly IPersonService _personService;

        public MyBehaviorsDetailPageModel(IPersonService personService, IRegistrationService registrationService)
        {
            _personService = personService;
            _registrationService = registrationService;
            // IsRefreshing is raised before the load and lowered only after ForceLoadData
            // completes, so the bound refresh indicator covers the whole request.
            RefreshCommand = new Command(async () =>
            {
                IsRefreshing = true;
                await ForceLoadData();
                IsRefreshing = false;
            });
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
                // Only a real change raises NotifyPropertyChanged, so assigning the same value
                // again causes no extra binding update.
                if (isRefreshing == value)
                {
                    return;
                }
                isRefreshing = value;
                NotifyPropertyChanged(nameof(IsRefreshing));
            }
        }

        private BehaviorOccurrenceSummaryView occurrencesSummary;

        public BehaviorOccurrenceSummaryView OccurrencesSummary
        {
            get
            {
                return occurrencesSummary;
            }
            set
            {
                if (Equals(occurrencesSummary, value))
                {
                    return;
                }
                occurrencesSummary = value;
                NotifyPropertyChanged(nameof(OccurrencesSummary));
            }
        }

        private ObservableCollection<BehaviorOccurrenceView> occurrencesDetail;

        public ObservableCollection<BehaviorOccurrenceView> OccurrencesDetail
        {
            get
            {
                return occurrencesDetail;
            }
            set
            {
                if (Equals(occurrencesDetail, value))
                {
                    return;
                }
                occurrencesDetail = value;
                NotifyPropertyChanged(nameof(OccurrencesDetail));
            }
        }

        private void DisplayOccurrences(IEnumerable<BehaviorOccurrenceView> occurrences)
        {
            // Newest first by CreatedDateLocal: entries created at 09:00 and 14:00 on the same day
            // are listed 14:00, then 09:00. A new collection is built on each call, so the binding
            // receives a replacement rather than in-place edits.
            var listOccurrences = occurrences.OrderByDescending(x => x.CreatedDateLocal);
            OccurrencesDetail = new ObservableCollection<BehaviorOccurrenceView>(listOccurrences);
        }

        /// <summary>
        /// Use this method to load data without checking local copy of data.
        /// </summary>
        private async Task ForceLoadData()
        {
            // When offline, a refresh only shows a two-second toast and returns, so the list
            // already on screen is kept and LoadData's popup is never reached.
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
                // When the page appears offline, the popup is awaited first. The list is then
                // replaced with an empty collection so no stale occurrences remain.
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet(), true);
                DisplayOccurrences(new List<BehaviorOccurrenceView>());
                return;
            }

            try
            {
                // IsBusy is cleared in finally, so every exit below turns the busy state off,
                // including the early returns in the switch and the catch.
                CurrentPage.IsBusy = true;

                // The summary from Init decides which occurrences the service returns. With no
                // init data, it is a freshly constructed empty summary.
                var behaviors = await _personService.GetRemoteBehaviorsDetail(OccurrencesSummary);

                switch (behaviors.Response)
                {
                    case RemoteDataResultTypes.Unauthorized:
                        // User not authorized:reg/login with new pin
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized(), true);
                        // The reset receives this page model after the popup closes. The return
                        // skips DisplayOccurrences, so the previous list stays.
                        await _registrationService.ResetSchoolRegistration(this);
                        return;
                    case RemoteDataResultTypes.AppUpdateRequired:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired(), true);
                        return;
                    case RemoteDataResultTypes.Error:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.GeneralError(), true);
                        return;
                    // Any response value not matched above counts as success, and its Items are
                    // shown.
                    default:
                        DisplayOccurrences(behaviors.Items);
                        break;
                }
            }
            catch (Exception)
            {
                // Exceptions from the service call or from sorting the items land here and show
                // the general error; OccurrencesDetail is left unchanged.
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.GeneralError(), true);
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
                // The cast is direct, so initData must be a BehaviorOccurrenceSummaryView; any
                // other type throws InvalidCastException.
                OccurrencesSummary = (BehaviorOccurrenceSummaryView)initData;
            }
            else
            {
                OccurrencesSummary = new BehaviorOccurrenceSummaryView();
            }
        }

        /// <summary>
        /// Called after the ViewModel's View Appears
        /// </summary>
        public override async void ViewIsAppearing()
        {
            // There is no first-appearance check, so the occurrences are fetched again every time
            // the view appears, for example when navigating back to it.
            await LoadData();
        }

        private ICommand refreshCommand;

        /// <summary>
        /// Refresh Command
        /// </summary>		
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

    }
}
