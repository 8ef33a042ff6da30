/*
 * Drives a screen listing groups, optionally merged with houses, fetched from remote services.
 * Loading runs each time the view appears and again through RefreshCommand, and both paths end in
 * LoadData. LoadData checks connectivity, looks up the school by Settings.SchoolCode, fetches
 * houses only when that school enables them, then fetches groups and hands both lists to
 * DisplayGroups. An Unauthorized, AppUpdateRequired or Error result from either request shows an
 * alert and stops before anything is displayed; Unauthorized also resets the school registration.
 * CurrentPage.IsBusy brackets each load.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;
using Controls.UserDialogs.Maui;

namespace MellaLio.Mobile
{
    public class GroupListPageModel : BasePageModel
    {
        readonly ISchoolService _schoolService;
        readonly IPersonService _personService;
        readonly IRegistrationService _registrationService;
        
        #region Properties

        private bool _isRefreshing;
        /// <summary>
        /// Set to true and back to false around each RefreshCommand run; the equality check skips a
        /// notification when the value is unchanged.
        /// </summary>
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                if (_isRefreshing == value)
                    return;

                _isRefreshing = value;
                NotifyPropertyChanged();
            }
        }
        
        private ObservableCollection<GroupDisplayView> _groupItems;
        /// <summary>
        /// DisplayGroups replaces this collection wholesale rather than mutating it, and Equals
        /// compares collection references here, so every load raises one change notification.
        /// </summary>
        public ObservableCollection<GroupDisplayView> GroupItems
        {
            get => _groupItems;
            set
            {
                if (Equals(_groupItems, value))
                    return;

                _groupItems = value;
                NotifyPropertyChanged();
            }
        }

        private AppConfigurationView? _configuration;
        /// <summary>
        /// Holds the AppConfigurationView passed in through Init.
        /// </summary>
        public AppConfigurationView? Configuration
        {
            get => _configuration;
            set
            {
                if(Equals(_configuration, value)) 
                    return;

                _configuration = value;
                NotifyPropertyChanged();
            }
        }
        
        #endregion
        
        #region BindableCommands

        private ICommand? _refreshCommand;
        public ICommand? RefreshCommand
        {
            get => _refreshCommand;
            set
            {
                if(Equals(_refreshCommand, value))
                    return;
                
                _refreshCommand = value;
                NotifyPropertyChanged();
            }
        }
        
        #endregion
        
        #region Methods

        /// <summary>
        /// Both parameters default to null, so the parameterless call from the offline branch of
        /// LoadData produces the placeholder row.
        /// </summary>
        private void DisplayGroups(List<GroupDisplayView>? groupItems = null, List<GroupDisplayView>? houseItems = null)
        {
            // When neither list has items, the view still gets one row, a black "No groups" entry,
            // instead of an empty list.
            if (groupItems.IsNullOrEmpty() && houseItems.IsNullOrEmpty())
            {
                var emptyItems = new List<GroupDisplayView>()
                {
                    new GroupDisplayView()
                    {
                        Name = "No groups",
                        ColorCode = "#000000"
                    }
                };

                GroupItems = new ObservableCollection<GroupDisplayView>(emptyItems);
                return;
            }

            var items = new List<GroupDisplayView>();
            
            // Houses are added before groups, and OrderBy is stable, so a house and a group with
            // the same Name keep that order after sorting.
            if (houseItems.IsNotNullOrEmpty())
            {
                // ReSharper disable once PossibleNullReferenceException
                items.AddRange(houseItems);
            }
            
            if (groupItems.IsNotNullOrEmpty())
            {
                items.AddRange(groupItems);
            }

            // Houses and groups merge into one alphabetical list; for example, houses [Red] and
            // groups [Alpha, Zeta] display as Alpha, Red, Zeta.
            GroupItems = new ObservableCollection<GroupDisplayView>(items.OrderBy(x => x.Name));
        }

        /// <summary>
        /// Used by RefreshCommand. Unlike LoadData, when offline it only shows the toast and
        /// returns, leaving the current list on screen instead of replacing it with the
        /// placeholder.
        /// </summary>
        async Task ForceLoadData()
        {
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
        
        /// <summary>
        /// Called on every appearance and, through ForceLoadData, on refresh.
        /// </summary>
        async Task LoadData()
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                UserDialogs.Instance.ShowToast(new ToastConfig()
                {
                    Message = "No Internet connection available", 
                    Duration = TimeSpan.FromSeconds(2)
                });
                
                // With no connection, the list is reset to the "No groups" placeholder.
                DisplayGroups();
                return;
            }
            
            try
            {
                // The finally block clears this on every path out of the try, including the early
                // returns after an alert.
                CurrentPage.IsBusy = true;
                List<GroupDisplayView>? remoteHouses = null;

                School? school = await _schoolService.GetSchool(Settings.SchoolCode);
                // Houses are requested only for a found school with the house system on; otherwise
                // remoteHouses stays null and only groups are shown.
                if (school.IsNotNull() && school.IsHouseSystemEnabled)
                {
                    var houseResults = await _personService.GetRemoteHouses();
                    switch (houseResults.Response)
                    {
                        case RemoteDataResultTypes.Unauthorized:
                            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized());
                            // Runs after the alert push completes, and the return that follows
                            // skips the groups request entirely.
                            await _registrationService.ResetSchoolRegistration(this);
                            return;

                        case RemoteDataResultTypes.AppUpdateRequired:
                            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired());
                            return;

                        case RemoteDataResultTypes.Error:
                            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.GeneralError());
                            return;

                        // Any other response, success included, takes the house items as returned.
                        default:
                            remoteHouses = houseResults.Items;
                            break;
                    }
                }
                
                var results = await _personService.GetRemoteGroups();
                switch(results.Response)
                {
                    case RemoteDataResultTypes.Unauthorized:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized());
                        await _registrationService.ResetSchoolRegistration(this);
                        return;

                    case RemoteDataResultTypes.AppUpdateRequired:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired());
                        return;

                    case RemoteDataResultTypes.Error:
                        await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.GeneralError());
                        return;

                    default:
                        // results.Items may be null or empty; DisplayGroups then falls back to the
                        // houses alone or to the placeholder.
                        DisplayGroups(results.Items, remoteHouses);
                        break;
                }
            }
            catch(Exception)
            { }
            finally
            {
                CurrentPage.IsBusy = false;
            }
        }
        
        #endregion
        
        // ReSharper disable once SuggestBaseTypeForParameter
        public GroupListPageModel(ISchoolService schoolService, IPersonService personService, IRegistrationService registrationService)
        {
            _schoolService = schoolService;
            _personService = personService;
            _registrationService = registrationService;
        
            // IsRefreshing returns to false only after ForceLoadData finishes, including its
            // offline early return.
            RefreshCommand = new Command(async () =>
            {
                IsRefreshing = true;
                await ForceLoadData();
                IsRefreshing = false;
            });
        }

        #region Overrides

        public override void Init(object? initData)
        {
            // A null argument leaves nothing to configure, so the page is popped; a non-null value
            // must be an AppConfigurationView or the cast throws.
            if (initData != null)
            {
                Configuration = (AppConfigurationView) initData;
                return;
            }
            
            CoreMethods.PopPageModel();
        }

        /// <summary>
        /// Reloads on every appearance, not just the first, so returning to the page refetches
        /// groups.
        /// </summary>
        public override async void ViewIsAppearing()
        {
            await LoadData();
        }
        
        #endregion
    }
}
