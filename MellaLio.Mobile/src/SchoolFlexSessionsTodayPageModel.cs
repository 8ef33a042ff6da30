/*
 * Backs a page that lists today's flex sessions grouped by track, with a name search over the
 * loaded list that waits for typing to pause. LoadData fetches sessions through ISchoolService and
 * hands them to DisplayFlexSessions. DisplayFlexSessions keeps a name-sorted copy in
 * RemoteFlexSessions, builds FlexSessionsGrouped on a background task and decides whether the
 * search bar shows. Each SearchText change restarts a one-shot timer whose callback runs
 * PerformSearchAsync against RemoteFlexSessions, while SearchCommand runs it at once. Background
 * work builds new collections, and UI-bound assignments are sent back through MainThread.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Command = Microsoft.Maui.Controls.Command;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;
using MellaLio.Mobile.Helpers;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Networking;
using System.Threading;
using System.Threading.Tasks;
using Controls.UserDialogs.Maui;
using System;
using System.Linq;

namespace MellaLio.Mobile
{
    public class SchoolFlexSessionsTodayPageModel : BasePageModel
    {
        #region Constructors

        private readonly IRegistrationService _registrationService;
        private readonly ISchoolService _schoolService;

        /// <summary>
        /// Holds the one pending search timer. Each SearchText change disposes it and starts a new
        /// one-shot timer, so only the last change within SearchDelayMilliseconds (300 ms) triggers
        /// a search.
        /// </summary>
        private Timer _searchTimer;
        private const int SearchDelayMilliseconds = 300;

        /// <summary>
        /// True while PerformSearchAsync runs. It is set and cleared on the main thread so bindings
        /// update there.
        /// </summary>
        private bool _isSearching;
        public bool IsSearching
        {
            get => _isSearching;
            private set
            {
                if (_isSearching == value) return;
                _isSearching = value;
                NotifyPropertyChanged(nameof(IsSearching));
            }
        }

        /// <summary>
        /// DisplayFlexSessions sets this to true only when more than five entries were loaded. Six
        /// sessions show the bar; the single placeholder entry hides it.
        /// </summary>
        private bool _showSearchBar;
        public bool ShowSearchBar
        {
            get => _showSearchBar;
            set
            {
                if (_showSearchBar == value) return;
                _showSearchBar = value;
                NotifyPropertyChanged(nameof(ShowSearchBar));
            }
        }

        /// <summary>
        /// Setting a new value disposes the previous timer and starts one with period
        /// Timeout.Infinite, so it fires once after 300 ms. Typing "m" then "ma" within 300 ms
        /// disposes the first timer, and only "ma" is searched.
        /// </summary>
        public string SearchText
        {
            get => _searchText;
            set
            {
                if (_searchText != value)
                {
                    _searchText = value ?? string.Empty;
                    SetProperty(ref _searchText, value);
                    _searchTimer?.Dispose();

                    // Empty text searches with string.Empty, which makes PerformSearchAsync
                    // regroup the whole list instead of filtering it.
                    if (string.IsNullOrEmpty(_searchText))
                    {
                        _searchTimer = new Timer(async _ => await PerformSearchAsync(string.Empty), null, SearchDelayMilliseconds, Timeout.Infinite);
                    }
                    else
                    {
                        // The callback reads _searchText when the timer fires, not when it is
                        // created, so it searches the latest text.
                        _searchTimer = new Timer(async _ => await PerformSearchAsync(_searchText), null, SearchDelayMilliseconds, Timeout.Infinite);
                    }
                }
            }
        }

        /// <summary>
        /// Filters RemoteFlexSessions by name prefix on a background task and replaces
        /// FlexSessionsGrouped with the regrouped result. Timer callbacks call it from a
        /// thread-pool thread, which is why every property update goes through MainThread.
        /// </summary>
        private async Task PerformSearchAsync(string searchText)
        {
            // Nothing has been loaded yet, so there is nothing to filter and IsSearching is never
            // raised.
            if (RemoteFlexSessions == null)
                return;

            MainThread.BeginInvokeOnMainThread(() =>
           {
               IsSearching = true;
               NotifyPropertyChanged(nameof(IsSearching));
           });

            try
            {
                var searchResult = await Task.Run(() =>
                {

                    List<FlexTrackSessionDateView> filteredList;

                    if (!searchText.IsNullOrEmpty())
                    {
                        var filteredItems = new List<FlexTrackSessionDateView>();
                        // The scan relies on RemoteFlexSessions being sorted by SessionName, as
                        // DisplayFlexSessions leaves it, so prefix matches sit together and the
                        // loop stops at the first non-match after a run of matches. With Algebra,
                        // Art, Band, Biology and search "a", it keeps Algebra and Art and breaks
                        // at Band.
                        bool foundStartMatch = false;

                        foreach (var x in RemoteFlexSessions)
                        {
                            if (x.SessionName.StartsWith(searchText, StringComparison.OrdinalIgnoreCase))
                            {
                                filteredItems.Add(x);
                                if (!foundStartMatch) foundStartMatch = true;
                            }
                            else if (foundStartMatch)
                            {
                                break;
                            }
                        }

                        filteredList = filteredItems;
                    }
                    else
                    {
                        filteredList = RemoteFlexSessions;
                    }

                    // Sessions are grouped by their track's (code, name, color) tuple, with groups
                    // ordered by track name and sessions within a group by name. An empty match
                    // falls back to the placeholder group from DefaultList.
                    if (filteredList.Any())
                    {
                        return new ObservableCollection<Grouping<FlexTrackGroupView, FlexTrackSessionDateView>>(
                            filteredList.GroupBy(s => (s.SessionTrackCode, s.SessionTrackName, s.SessionTrackColorCode))
                                .OrderBy(g => g.Key.SessionTrackName)
                                .Select(g => new Grouping<FlexTrackGroupView, FlexTrackSessionDateView>(
                                    new FlexTrackGroupView(g.Key.SessionTrackCode, g.Key.SessionTrackName, g.Key.SessionTrackColorCode),
                                    g.OrderBy(s => s.SessionName).ToList()
                                )).ToList()
                        );
                    }

                    return new ObservableCollection<Grouping<FlexTrackGroupView, FlexTrackSessionDateView>>(DefaultList());
                });

                var newGroupedSessions = searchResult;
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    FlexSessionsGrouped = newGroupedSessions;
                });
            }
            catch (Exception)
            {
                // A failure in filtering or grouping shows the placeholder group instead of
                // leaving earlier results on screen.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    FlexSessionsGrouped = new ObservableCollection<Grouping<FlexTrackGroupView, FlexTrackSessionDateView>>(DefaultList());
                });
            }
            finally
            {
                // Runs after both success and failure, so the searching indicator is cleared once
                // the queued result assignment has been posted.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    IsSearching = false;
                    NotifyPropertyChanged(nameof(IsSearching));
                });
            }
        }

        /// <summary>
        /// Builds a fresh one-group collection for the "nothing to show" state: a group with an
        /// empty track code, grey color #999999 and one placeholder entry. The title uses
        /// Configuration.FlexSessionsLabel in lower case, so "Flex Sessions" gives "No flex
        /// sessions today". Configuration must be set before this runs.
        /// </summary>
        private ObservableCollection<Grouping<FlexTrackGroupView, FlexTrackSessionDateView>> DefaultList()
        {
            return new ObservableCollection<Grouping<FlexTrackGroupView, FlexTrackSessionDateView>>
            {
                  new Grouping<FlexTrackGroupView, FlexTrackSessionDateView>(new FlexTrackGroupView(String.Empty, $"No {Configuration.FlexSessionsLabel.ToLower()} today", "#999999"),
                                         new List<FlexTrackSessionDateView>{new FlexTrackSessionDateView($"No {Configuration.FlexSessionsLabel.ToLower()}"){}})
            };
        }

        /// <summary>
        /// Rebuilds RemoteFlexSessions and FlexSessionsGrouped from a loaded list on a background
        /// task, then applies the grouping and search-bar visibility on the main thread. LoadData's
        /// error paths call it without an argument to show the placeholder state. Exceptions are
        /// swallowed, which leaves the previous display in place.
        /// </summary>
        private async Task DisplayFlexSessions(List<FlexTrackSessionDateView> sessions = null)
        {
            try
            {
                var result = await Task.Run(() =>
                {
                    ObservableCollection<Grouping<FlexTrackGroupView, FlexTrackSessionDateView>> groupedSessions;

                    if (sessions.IsNotNullOrEmpty())
                    {
                        // Keeps a name-sorted copy as the search source, because the early break
                        // in PerformSearchAsync depends on this order.
                        RemoteFlexSessions = new List<FlexTrackSessionDateView>(sessions.OrderBy(x => x.SessionName).ToList());
                        groupedSessions = new ObservableCollection<Grouping<FlexTrackGroupView, FlexTrackSessionDateView>>(
                            sessions
                                .GroupBy(s => (s.SessionTrackCode, s.SessionTrackName, s.SessionTrackColorCode))
                                .OrderBy(g => g.Key.SessionTrackName)
                                .Select(g => new Grouping<FlexTrackGroupView, FlexTrackSessionDateView>(
                                    new FlexTrackGroupView(g.Key.SessionTrackCode, g.Key.SessionTrackName, g.Key.SessionTrackColorCode),
                                    g.OrderBy(s => s.SessionName).ToList()
                                )).ToList()
                        );
                    }
                    else
                    {
                        // The fallback source holds one entry flagged IsDefault, so search still
                        // has a non-null list and SessionSelected ignores that entry.
                        RemoteFlexSessions = new List<FlexTrackSessionDateView>
                        {
                            new FlexTrackSessionDateView
                            {
                                SessionName = $"No upcoming {Configuration.FlexSessionsLabel.ToLower()}",
                                IsDefault = true
                            }
                        };

                        groupedSessions = new ObservableCollection<Grouping<FlexTrackGroupView, FlexTrackSessionDateView>>(DefaultList());
                    }

                    // Item1 is the grouped collection; Item2 is the search-bar visibility.
                    return Tuple.Create(groupedSessions, RemoteFlexSessions.Count > 5);
                });

                var newGroupedData = result;

                MainThread.BeginInvokeOnMainThread(() =>
                {
                    FlexSessionsGrouped = newGroupedData.Item1;
                    ShowSearchBar = newGroupedData.Item2;
                });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Used by pull-to-refresh. Without internet it only shows a two-second toast and keeps the
        /// current list, whereas LoadData shows an error popup and resets to the placeholder.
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
            }
            else
            {
                await LoadData();
            }
        }

        /// <summary>
        /// Fetches today's sessions and sends each result type to a popup and a display call.
        /// DisplayFlexSessions is started with a discard, so LoadData does not wait for the list to
        /// be rebuilt, and the busy flag can clear before the new list appears.
        /// </summary>
        private async Task LoadData()
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet(), true);
                _ = DisplayFlexSessions();
            }
            else
            {
                try
                {
                    CurrentPage.IsBusy = true;

                    var result = await this._schoolService.GetSchoolFlexSessionsToday();
                    switch (result.Response)
                    {
                        // An unauthorized result clears the busy flag before resetting the school
                        // registration, and it leaves the list as it was.
                        case RemoteDataResultTypes.Unauthorized:
                        {
                            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized(),
                                true);
                            CurrentPage.IsBusy = false;
                            await this._registrationService.ResetSchoolRegistration(this);
                            break;
                        }
                        case RemoteDataResultTypes.AppUpdateRequired:
                        {
                            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired(),
                                true);
                            _ = DisplayFlexSessions();
                            break;
                        }
                        case RemoteDataResultTypes.Error:
                        {
                            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable(), true);
                            _ = DisplayFlexSessions();
                            break;
                        }
                        // Any response type not listed above counts as success, and its Items go
                        // to DisplayFlexSessions.
                        default:
                        {
                            _ = DisplayFlexSessions(result.Items);
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable(), true);
                    _ = DisplayFlexSessions();
                }
                finally
                {
                    // Cleared on every path, including after the unauthorized branch has already
                    // cleared it.
                    CurrentPage.IsBusy = false;

                }
            }
        }

        /// <summary>
        /// Backing field for SearchText. It starts empty, so SearchCommand searches the full list
        /// before any typing.
        /// </summary>
        private string _searchText = string.Empty;

        public SchoolFlexSessionsTodayPageModel(ISchoolService schoolService, IRegistrationService registrationService)
        {
            _schoolService = schoolService;
            _registrationService = registrationService;

            // IsRefreshing stays true for the whole reload, including the no-internet toast path,
            // and is cleared afterwards.
            RefreshCommand = new Command(

                async () =>
                {
                    IsRefreshing = true;
                    await this.ForceLoadData();
                    IsRefreshing = false;
                }
            );

            // Search on submit: disposes any pending timer so the same text is not searched a
            // second time, then searches at once.
            SearchCommand = new Command(
                async () =>
                {
                    _searchTimer?.Dispose();
                    await PerformSearchAsync(_searchText);
                });

            // Each navigation command passes Configuration on to the next page model.
            UpcomingSessionsCommand = new Command(
                () =>
                {
                    this.CoreMethods.PushPageModel<SchoolFlexSessionsUpcomingPageModel>(this.Configuration, false, true);
                });

            MySignUpsCommand = new Command(
                () =>
                {
                    this.CoreMethods.PushPageModel<MyFlexSessionSignUpsPageModel>(this.Configuration, false, true);
                });

            AddSignUpsCommand = new Command(
                () =>
                {
                    this.CoreMethods.PushPageModel<FlexSessionsSignUpDatesPageModel>(this.Configuration, false, true);
                });

            // Entries flagged IsDefault are not opened; any other session is passed to the detail
            // page model.
            SessionSelected = new Microsoft.Maui.Controls.Command<FlexTrackSessionDateView>(
                session =>
                {
                    if (session.IsDefault) return;
                    this.CoreMethods.PushPageModel<SchoolFlexSessionPageModel>(session, false, true);
                });
        }

        #endregion

        #region Properties

        private bool _isRefreshing;
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set
            {
                if (_isRefreshing == value) return;
                _isRefreshing = value;
                NotifyPropertyChanged(nameof(IsRefreshing));
            }
        }

        private string _pageTitle;
        public string PageTitle
        {
            get => _pageTitle;
            set
            {
                if (string.Equals(_pageTitle, value, StringComparison.Ordinal)) return;
                _pageTitle = value;
                NotifyPropertyChanged(nameof(PageTitle));
            }
        }

        private string _noDataLabelText;

        public string NoDataLabelText
        {
            get => _noDataLabelText;
            set
            {
                if (string.Equals(_noDataLabelText, value, StringComparison.Ordinal)) return;
                _noDataLabelText = value;
                NotifyPropertyChanged(nameof(NoDataLabelText));
            }
        }

        #endregion

        #region Life Cycle Events

        /// <summary>
        /// Expects an AppConfigurationView, and any other type fails the cast. PageTitle becomes
        /// the label plus " Today", such as "Flex Sessions Today". With no data the page is popped
        /// instead.
        /// </summary>
        public override void Init(object initData)
        {
            if (initData != null)
            {
                this.Configuration = (AppConfigurationView)initData;
                this.PageTitle = this.Configuration.FlexSessionsLabel + " Today";
            }
            else
                CoreMethods.PopPageModel(false, true);
        }

        /// <summary>
        /// Loads only while HasAppeared is false, so returning to the page keeps the current list,
        /// and pull-to-refresh is the way to reload. The base call runs after the load finishes.
        /// </summary>
        public override async void ViewIsAppearing()
        {
            if (!this.HasAppeared)
            {
                await this.LoadData();
            }

            base.ViewIsAppearing();
        }
       
        #endregion

        #region Pass In Data

        private AppConfigurationView _config;

        public AppConfigurationView Configuration
        {
            get => _config;
            set
            {
                if (Equals(_config, value)) return;
                _config = value;
                NotifyPropertyChanged(nameof(Configuration));
            }
        }

        private FlexTrackSessionDateView _selectedSession;

        /// <summary>
        /// Acts as a tap trigger, not stored state. A non-null value is cleared and notified at
        /// once, so the list selection resets and the same session can be tapped again, and then
        /// SessionSelected opens it.
        /// </summary>
        public FlexTrackSessionDateView SelectedSession
        {
            get => _selectedSession;
            set
            {
                if (Equals(_selectedSession, value)) return;
                _selectedSession = value;
                NotifyPropertyChanged(nameof(SelectedSession));

                if (value != null)
                {
                    _selectedSession = null;
                    NotifyPropertyChanged(nameof(SelectedSession));
                    SessionSelected.Execute(value);
                }
            }
        }

        private List<FlexTrackSessionDateView> _remoteFlexSessions;

        /// <summary>
        /// Search source, null until DisplayFlexSessions first runs, which PerformSearchAsync
        /// checks. The shown code replaces it whole and never edits it in place.
        /// </summary>
        public List<FlexTrackSessionDateView> RemoteFlexSessions
        {
            get => _remoteFlexSessions;
            set
            {
                if (Equals(_remoteFlexSessions, value)) return;
                _remoteFlexSessions = value;
                NotifyPropertyChanged(nameof(RemoteFlexSessions));
            }
        }

        private ObservableCollection<Grouping<FlexTrackGroupView, FlexTrackSessionDateView>> _flexSessionsGrouped;

        /// <summary>
        /// Every assignment in this class gives it a new collection instead of editing the old one,
        /// so the bound view refreshes through the property change notification.
        /// </summary>
        public ObservableCollection<Grouping<FlexTrackGroupView, FlexTrackSessionDateView>> FlexSessionsGrouped
        {
            get => _flexSessionsGrouped;
            set
            {
                if (Equals(_flexSessionsGrouped, value)) return;
                _flexSessionsGrouped = value;
                NotifyPropertyChanged(nameof(FlexSessionsGrouped));
            }
        }

        #endregion

        #region Commands

        private ICommand _refreshCommand;
        public ICommand RefreshCommand
        {
            get => _refreshCommand;
            set
            {
                if (Equals(_refreshCommand, value)) return;
                _refreshCommand = value;
                NotifyPropertyChanged(nameof(RefreshCommand));
            }
        }

        private ICommand _searchCommand;
        public ICommand SearchCommand
        {
            get => _searchCommand;
            protected set
            {
                if (Equals(_searchCommand, value)) return;
                _searchCommand = value;
                NotifyPropertyChanged(nameof(SearchCommand));
            }
        }

        private ICommand _upcomingSessionsCommand;
        public ICommand UpcomingSessionsCommand
        {
            get => _upcomingSessionsCommand;
            protected set
            {
                if (Equals(_upcomingSessionsCommand, value)) return;
                _upcomingSessionsCommand = value;
                NotifyPropertyChanged(nameof(UpcomingSessionsCommand));
            }
        }

        private ICommand _mySignUpsCommand;
        public ICommand MySignUpsCommand
        {
            get => _mySignUpsCommand;
            protected set
            {
                if (Equals(_mySignUpsCommand, value)) return;
                _mySignUpsCommand = value;
                NotifyPropertyChanged(nameof(MySignUpsCommand));
            }
        }

        private ICommand _addSignUpsCommand;
        public ICommand AddSignUpsCommand
        {
            get => _addSignUpsCommand;
            protected set
            {
                if (Equals(_addSignUpsCommand, value)) return;
                _addSignUpsCommand = value;
                NotifyPropertyChanged(nameof(AddSignUpsCommand));
            }
        }

        private ICommand _sessionSelected;
        public ICommand SessionSelected
        {
            get => _sessionSelected;
            protected set
            {
                if (Equals(_sessionSelected, value)) return;
                _sessionSelected = value;
                NotifyPropertyChanged(nameof(SessionSelected));
            }
        }

        #endregion
    }
}
