/*
 * Loads the school's activities from the school service and shows them as a searchable list.
 * LoadData hands its result to DisplayActivities, which keeps the full list in RemoteActivities
 * and puts a fresh copy in Activities. Each change to SearchText runs SearchCommand, which filters
 * RemoteActivities by name into a new Activities collection. When there is nothing to show, a
 * single placeholder row flagged IsDefault stands in, and selecting it does nothing. Loading runs
 * on first appearance, on pull-to-refresh, and when a pushed page returns true; tapping a real
 * activity pushes SchoolActivityPageModel with it.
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
using MellaLio.Mobile.Services;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Networking;
#pragma warning disable 1591
namespace MellaLio.Mobile
{
    public class SchoolActivitiesPageModel : BasePageModel
    {
        readonly IRegistrationService _registrationService;
        readonly ISchoolService _schoolService;
        private bool _isRefreshing;
        private bool _showSearchBar;
        /// <summary>
        /// The source the search filters against; it is only replaced by a non-empty fetched list,
        /// so a failed or empty load keeps the earlier items searchable.
        /// </summary>
        private List<ActivityView> _remoteActivities;
        private ObservableCollection<ActivityView> _activities;
        private ActivityView _selectedActivity;
        private ICommand _refreshCommand;
        private ICommand _searchCommand;
        private ICommand _activitySelected;
        private string _searchText = string.Empty;

        public SchoolActivitiesPageModel(ISchoolService schoolService, IRegistrationService registrationService)
        {
            _schoolService = schoolService;
            _registrationService = registrationService;
            // IsRefreshing is reset after the forced load whether it loaded or stopped early for
            // lack of network, so the refresh indicator always ends.
            RefreshCommand = new Command(async () =>
            {
                IsRefreshing = true;
                await ForceLoadData();
                IsRefreshing = false;
            });

            // The filter reads the _searchText field rather than a command parameter, which is why
            // SearchText stores the new value before calling Execute(null).
            SearchCommand = new Command(() => DisplayActivities(_searchText));

            ActivitySelected = new Command<ActivityView>((activity) =>
            {
                if (activity == null)
                {
                    return;
                }

                // Resets the selection so the same row can be chosen again; when reached through
                // the SelectedActivity setter, the field is already null and the setter returns at
                // once.
                SelectedActivity = null;
                // The placeholder row from DefaultList is not a real activity and opens nothing.
                if (activity.IsDefault)
                {
                    return;
                }

                // The activity becomes the init data of SchoolActivityPageModel; when that page
                // pops with data true, ReverseInit here reloads the list.
                CoreMethods.PushPageModel<SchoolActivityPageModel>(activity, false, true);
            });
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                if (_isRefreshing == value)
                    return;

                _isRefreshing = value;
                NotifyPropertyChanged(nameof(IsRefreshing));
            }
        }

        public bool ShowSearchBar
        {
            get => _showSearchBar;
            set
            {
                if (_showSearchBar == value)
                    return;

                _showSearchBar = value;
                NotifyPropertyChanged(nameof(ShowSearchBar));
            }
        }

        public List<ActivityView> RemoteActivities
        {
            get => _remoteActivities;
            set
            {
                if (object.Equals(_remoteActivities, value))
                    return;

                _remoteActivities = value;
                NotifyPropertyChanged(nameof(RemoteActivities));
            }
        }

        public ObservableCollection<ActivityView> Activities
        {
            get => _activities;
            set
            {
                if (object.Equals(_activities, value))
                    return;

                _activities = value;
                NotifyPropertyChanged(nameof(Activities));
            }
        }

        /// <summary>
        /// Builds a one-item list holding a row named "No activities" with IsDefault set and an
        /// empty type, shown whenever no real activity can be shown.
        /// </summary>
        List<ActivityView> DefaultList()
        {
            return new List<ActivityView>() { new() { Type = new ActivityTypeView(string.Empty), Name = "No activities", IsDefault = true } };
        }

        /// <summary>
        /// A non-empty list is stored as the search source, copied into Activities and reveals the
        /// search bar. With no argument, as after errors, the placeholder is shown while
        /// RemoteActivities and ShowSearchBar keep their earlier values.
        /// </summary>
        private void DisplayActivities(List<ActivityView> activities = null)
        {
            if (activities.IsNotNullOrEmpty())
            {
                RemoteActivities = activities;
                Activities = new ObservableCollection<ActivityView>(activities);
                ShowSearchBar = true;
            }
            else
            {
                Activities = new ObservableCollection<ActivityView>(DefaultList());
            }
        }

        /// <summary>
        /// Empty text restores the full list. Otherwise names are matched as case-insensitive
        /// substrings, so "chess" matches "Chess Club", and no match shows the placeholder. With
        /// empty text and nothing fetched yet, Activities becomes an empty collection rather than
        /// the placeholder.
        /// </summary>
        private void DisplayActivities(string text)
        {
            if (text.IsNullOrEmpty())
            {
                Activities = new ObservableCollection<ActivityView>(RemoteActivities);
            }
            else
            {
                var items = RemoteActivities.Where(x => x.Name.Contains(text, StringComparison.OrdinalIgnoreCase)).ToList();

                if (items.Any())
                {
                    Activities = new ObservableCollection<ActivityView>(items);
                }
                else
                {
                    Activities = new ObservableCollection<ActivityView>(DefaultList());
                }
            }
        }

        /// <summary>
        /// Starts with an empty search source so that a search before the first load filters an
        /// empty list.
        /// </summary>
        public override void Init(object initData)
        {
            RemoteActivities = new List<ActivityView>();
        }

        /// <summary>
        /// Loads only before the first appearance; later visits rely on pull-to-refresh or
        /// ReverseInit. The load is awaited before the base call runs.
        /// </summary>
        public override async void ViewIsAppearing()
        {
            if (!HasAppeared)
            {
                await LoadData();
            }
            base.ViewIsAppearing();
        }

        /// <summary>
        /// SchoolActivityPageModel pops with true after a successful sign-up or cancellation, and
        /// the reload brings the list's sign-up state up to date.
        /// </summary>
        public override async void ReverseInit(object data)
        {
            if (data is bool && (bool)data)
            {
                await LoadData();
            }
        }

        /// <summary>
        /// Used by pull-to-refresh. When offline it shows a two-second toast and leaves the current
        /// list as it is, whereas LoadData shows an error popup and the placeholder.
        /// </summary>
        async Task ForceLoadData()
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                UserDialogs.Instance.ShowToast(new ToastConfig { Message = "No Internet connection available", Duration = TimeSpan.FromSeconds(2) });
                return;
            }

            await LoadData();
        }

        /// <summary>
        /// Fetches activities and routes each result type to a popup and/or a display update; every
        /// path ends with IsBusy cleared by the finally block.
        /// </summary>
        async Task LoadData()
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet());
                DisplayActivities();
                return;
            }

            try
            {
                CurrentPage.IsBusy = true;
                var result = await _schoolService.GetSchoolActivities();

                switch (result.Response)
                {
                    // Busy is cleared before ResetSchoolRegistration receives this page model
                    // instead of waiting for finally, and the list is not redisplayed on this
                    // path.
                    case RemoteDataResultTypes.Unauthorized:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized());
                        CurrentPage.IsBusy = false;
                        await _registrationService.ResetSchoolRegistration(this);
                        return;
                    case RemoteDataResultTypes.AppUpdateRequired:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired());
                        DisplayActivities();
                        return;
                    case RemoteDataResultTypes.Error:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable());
                        DisplayActivities();
                        return;
                    default:
                        // Covers success and any result type not listed above; an empty Items list
                        // ends in the placeholder.
                        DisplayActivities(result.Items);
                        return;
                }
            }
            catch (Exception)
            {
                // Any exception from the service call or a popup ends in the same not-available
                // popup and placeholder as a reported error.
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable());
                DisplayActivities();
            }
            finally
            {
                CurrentPage.IsBusy = false;
            }
        }

        /// <summary>
        /// A null value is stored as empty text, and each change runs the search straight away, so
        /// the list filters as the user types.
        /// </summary>
        public string SearchText
        {
            get => _searchText;
            set
            {
                if (_searchText != value)
                {
                    _searchText = value ?? string.Empty;
                    NotifyPropertyChanged(nameof(SearchText));
                    if (SearchCommand.CanExecute(null))
                    {
                        SearchCommand.Execute(null);
                    }
                }
            }
        }

        /// <summary>
        /// A non-null selection is cleared again at once, with a second change notification, and
        /// then passed to ActivitySelected. Choosing a row therefore acts like a tap, and the bound
        /// selection goes back to null.
        /// </summary>
        public ActivityView SelectedActivity
        {
            get { return _selectedActivity; }
            set
            {
                if (object.Equals(_selectedActivity, value))
                    return;

                _selectedActivity = value;
                NotifyPropertyChanged(nameof(SelectedActivity));

                if (value != null)
                {
                    _selectedActivity = null;
                    NotifyPropertyChanged(nameof(SelectedActivity));
                    ActivitySelected.Execute(value);
                }
            }
        }

        public ICommand RefreshCommand
        {
            get { return _refreshCommand; }
            set
            {
                if (object.Equals(_refreshCommand, value))
                    return;

                _refreshCommand = value;
                NotifyPropertyChanged(nameof(RefreshCommand));
            }
        }

        public ICommand SearchCommand
        {
            get { return _searchCommand; }
            protected set
            {
                if (object.Equals(_searchCommand, value))
                    return;

                _searchCommand = value;
                NotifyPropertyChanged(nameof(SearchCommand));
            }
        }

        public ICommand ActivitySelected
        {
            get { return _activitySelected; }
            protected set
            {
                if (object.Equals(_activitySelected, value))
                    return;

                _activitySelected = value;
                NotifyPropertyChanged(nameof(ActivitySelected));
            }
        }
    }
}
