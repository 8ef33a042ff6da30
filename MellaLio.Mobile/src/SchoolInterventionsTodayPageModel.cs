/*
 * Holds the state and commands for a page listing today's interventions. On first appearance,
 * LoadData checks for internet and fetches from the school service. It shows an error popup for
 * failure results and resets the school registration when unauthorized. DisplayInterventions fills
 * two lists: the bound Interventions list, ordered by date, time and name, and
 * RemoteInterventions, ordered by name, which search filters. Typing in the search box restarts a
 * 300 ms one-shot timer that then runs PerformSearchAsync, and every UI-bound update is posted to
 * the main thread. Selecting a real item opens its detail page; placeholder items are ignored.
 */
namespace MellaLio.Mobile;

using CommunityToolkit.Maui.Core.Extensions;
using Controls.UserDialogs.Maui;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Networking;
using Mopups.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

public class SchoolInterventionsTodayPageModel : BasePageModel
{
    /// <summary>
    /// Bound visibility of the search box; DisplayInterventions turns it on only when more than
    /// five interventions are held.
    /// </summary>
    public bool ShowSearchBar
    {
        get;
        set
        {
            if (field == value)
                return;

            field = value;
            NotifyPropertyChanged(nameof(ShowSearchBar));
        }
    }

    /// <summary>
    /// True while PerformSearchAsync is running; it is set and cleared through the main thread.
    /// </summary>
    public bool IsSearching
    {
        get;
        private set
        {
            if (field == value)
                return;

            field = value;
            NotifyPropertyChanged(nameof(IsSearching));
        }
    }

    /// <summary>
    /// Debounced search text: each change disposes the pending timer, which cancels a search not
    /// yet started, and starts a new one that fires once after SearchDelayMilliseconds.
    /// </summary>
    public string SearchText
    { 
        get => _searchText;
        set
        {
            if (_searchText != value)
            {
                // A null value is stored as an empty string, so clearing the box takes the
                // empty-search branch and restores the full list.
                _searchText = value ?? string.Empty;
                SetProperty(ref _searchText, value);
                
                _searchTimer?.Dispose();
                
                if (string.IsNullOrEmpty(_searchText))
                {
                    _searchTimer = new Timer(async _ => await PerformSearchAsync(string.Empty), null, SearchDelayMilliseconds, Timeout.Infinite);
                }
                else
                {
                    // The lambda reads the field when the timer fires, so the search uses the text
                    // current at that moment.
                    _searchTimer = new Timer(async _ => await PerformSearchAsync(_searchText), null, SearchDelayMilliseconds, Timeout.Infinite);
                }
            }
        }
    }

    /// <summary>
    /// Filters RemoteInterventions off the UI thread and replaces Interventions with the result, or
    /// with the placeholder list when nothing matches or the filter throws.
    /// </summary>
    private async Task PerformSearchAsync(string searchText)
    {
        // Nothing is searched before the first load has filled RemoteInterventions.
        if (RemoteInterventions == null)
            return;

        MainThread.BeginInvokeOnMainThread(() =>
        {
            IsSearching = true;
            NotifyPropertyChanged(nameof(IsSearching));
        });

        try
        {
            var results = await Task.Run(() =>
            {
                List<InterventionView> filteredData;

                if (string.IsNullOrEmpty(searchText))
                {
                    // With empty text the whole held list is shown again; after a failed load this
                    // is the single placeholder item.
                    filteredData = RemoteInterventions;
                }
                else
                {
                    // Take initial group(s) and allow searching within it but cannot search other groups
                    var initialGroupData = new List<InterventionView>();
                    
                    var found = false;

                    // RemoteInterventions is kept sorted by name, so the loop stops at the first
                    // non-match after a match. With Art, Maths A, Maths B and Music, searching
                    // "ma" keeps both Maths entries and stops at Music.
                    foreach (var item in RemoteInterventions)
                    {
                        if (item.Name.StartsWith(searchText, StringComparison.OrdinalIgnoreCase))
                        {
                            initialGroupData.Add(item);
                            if (!found)
                                found = true;
                        }
                        else if (found)
                            break;
                    }

                    filteredData = initialGroupData;
                }

                if (filteredData.Any())
                {
                    // Matches are put back into display order: start date, then start time, then
                    // name.
                    return new ObservableCollection<InterventionView>(filteredData.OrderBy(x => x.StartDate).ThenBy(x => x.StartTime).ThenBy(x => x.Name).ToList());
                }
   
                return new ObservableCollection<InterventionView>(DefaultList());
            });

            MainThread.BeginInvokeOnMainThread(() =>
            {
                Interventions = results;
            });
        }
        catch (Exception)
        {
            // Display the default intervention if search fails
            MainThread.BeginInvokeOnMainThread(() =>
            {
                Interventions = new ObservableCollection<InterventionView>(DefaultList());
            });
        }
        finally
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                IsSearching = false;
                NotifyPropertyChanged(nameof(IsSearching));
            });
        }
    }

    private readonly IRegistrationService _registrationService;
    private readonly ISchoolService _schoolService;
    private Timer _searchTimer;
    /// <summary>
    /// Debounce delay for typed search text, in milliseconds.
    /// </summary>
    private const int SearchDelayMilliseconds = 300;
    private string _searchText = string.Empty;

    public SchoolInterventionsTodayPageModel(ISchoolService schoolService, IRegistrationService registrationService)
    {
        _schoolService = schoolService;

        _registrationService = registrationService;

        // Shows the refresh indicator while ForceLoadData runs; the indicator is cleared even when
        // that call returns early because there is no connection.
        RefreshCommand = new Command(async () =>
        {
            IsRefreshing = true;
            await ForceLoadData();
            IsRefreshing = false;
        });

        // Explicit submit: drops any pending debounced search and searches the current text at
        // once.
        SearchCommand = new Command(async () =>
        {
            _searchTimer?.Dispose();
            await PerformSearchAsync(_searchText);
        });

        // The three navigation commands below pass the app configuration on to the next page.
        UpcomingInterventionsCommand = new Command(() =>
        {
            CoreMethods.PushPageModel<SchoolInterventionsPageModel>(Configuration, false, true);
        });

        MySignUpsCommand = new Command(() =>
        {
            CoreMethods.PushPageModel<MyInterventionSignUpsPageModel>(Configuration, false, true);
        });

        AddSignUpsCommand = new Command(() =>
        {
            CoreMethods.PushPageModel<InterventionUpcomingSignUpsPageModel>(Configuration, false, true);
        });

        // Placeholder "No … today" rows are not real interventions, so tapping one does nothing.
        InterventionSelected = new Command<InterventionView>((intervention) =>
        {
            if (intervention.IsDefault)
                return;

            CoreMethods.PushPageModel<SchoolInterventionPageModel>(intervention, false, true);
        });
    }

    public bool IsRefreshing 
    { 
        get; 
        set
        {
            if (field == value)
                return;

            field = value;
            NotifyPropertyChanged(nameof(IsRefreshing));
        }
    } 

    public string PageTitle 
    { 
        get; 
        set
        {
            if (string.Equals(field, value, StringComparison.Ordinal))
                return;

            field = value;
            NotifyPropertyChanged(nameof(PageTitle));
        }
    }

    public string NoDataLabelText 
    {
        get;
        set
        {
            if (string.Equals(field, value, StringComparison.Ordinal))
                return;

            field = value;
            NotifyPropertyChanged(nameof(NoDataLabelText));
        }
    }

    public List<InterventionView> RemoteInterventions
    {
        get;
        set
        {
            if (Equals(field, value))
                return;

            field = value;
            NotifyPropertyChanged(nameof(RemoteInterventions));
        }
    }

    public ObservableCollection<InterventionView> Interventions
    {
        get;
        set
        {
            if (Equals(field, value))
                return;

            field = value;
            NotifyPropertyChanged(nameof(Interventions));
        }
    }

    /// <summary>
    /// Expects an AppConfigurationView; another type fails at the cast. With no data the page
    /// removes itself. A label of "Clubs" gives the title "Clubs Today".
    /// </summary>
    public override void Init(object initData)
    {
        if (initData != null)
        {
            Configuration = (AppConfigurationView)initData;
            PageTitle = $"{Configuration.InterventionsLabel} Today";
        }
        else
        {
            CoreMethods.PopPageModel(false, true);
        }
    }

    /// <summary>
    /// The fetch happens only while HasAppeared is false; later appearances keep the current list
    /// until a refresh.
    /// </summary>
    public override async void ViewIsAppearing()
    {
        if (!HasAppeared)
            await LoadData();

        base.ViewIsAppearing();
    }

    /// <summary>
    /// With no list, or an empty one, both lists become the placeholder. Any exception is
    /// swallowed, which leaves the visible list and search bar unchanged.
    /// </summary>
    private async Task DisplayInterventions(List<InterventionView> interventions = null)
    {
        try
        {
            var results = await Task.Run(() =>
            {
                var displayInterventions = new ObservableCollection<InterventionView>();

                if (interventions.IsNotNullOrEmpty())
                {
                    displayInterventions = new ObservableCollection<InterventionView>(interventions.OrderBy(x => x.StartDate).ThenBy(x => x.StartTime).ThenBy(x => x.Name));

                    // Intervention list view model
                    RemoteInterventions = new List<InterventionView>(interventions.OrderBy(x => x.Name).ToList());
                }
                else
                {
                    // The stored placeholder counts as one item, so the search bar stays hidden.
                    RemoteInterventions = new List<InterventionView>()
                    {
                        new InterventionView
                        {
                            Name = $"No {Configuration.InterventionsLabel.ToLower()} today",
                            IsDefault = true
                        }
                    };

                    displayInterventions = new ObservableCollection<InterventionView>(DefaultList());
                }

                // The flag is true only from six items up; five items keep the search bar hidden.
                return Tuple.Create(displayInterventions, RemoteInterventions.Count > 5);
            });

            MainThread.BeginInvokeOnMainThread(() =>
            {
                Interventions = results.Item1;
                ShowSearchBar = results.Item2;
            });
        }
        catch (Exception)
        {

        }
    }

    /// <summary>
    /// Builds a fresh one-item placeholder collection each call. For example, the label "Clubs"
    /// becomes "No clubs today", and IsDefault stops the item from being opened.
    /// </summary>
    private ObservableCollection<InterventionView> DefaultList()
    {
        return new ObservableCollection<InterventionView>
        {
            new InterventionView
            {
                Name = $"No {Configuration.InterventionsLabel.ToLower()} today",
                IsDefault = true
            }
        };
    }

    /// <summary>
    /// Refresh path: when offline it shows a two-second toast and keeps the current list, unlike
    /// LoadData, which shows a popup and the placeholder.
    /// </summary>
    private async Task ForceLoadData()
    {
        var network = Connectivity.NetworkAccess;

        if (network != NetworkAccess.Internet)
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
    /// Fetches today's interventions and maps each result type to a display. An error result, an
    /// update-required result, an exception or no connection each show a popup followed by the
    /// placeholder list.
    /// </summary>
    private async Task LoadData()
    {
        var network = Connectivity.NetworkAccess;

        if (network != NetworkAccess.Internet)
        {
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet(), true);
            await DisplayInterventions();
            return;
        }

        try
        {
            // The busy flag is cleared in the finally block on every path.
            CurrentPage.IsBusy = true;

            var result = await _schoolService.GetSchoolInterventionsToday();
            switch (result.Response)
            {
                case RemoteDataResultTypes.Unauthorized:

                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized(), true);

                    // Cleared before the registration reset, which is passed this page model; the
                    // intervention list is left as it was.
                    CurrentPage.IsBusy = false;

                    await _registrationService.ResetSchoolRegistration(this);
                    break;
                case RemoteDataResultTypes.AppUpdateRequired:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired(), true);
                    await DisplayInterventions();
                    break;
                case RemoteDataResultTypes.Error:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable(), true);
                    await DisplayInterventions();
                    break;
                default:
                    // Any other response shows the returned items; null or empty Items falls back
                    // to the placeholder.
                    await DisplayInterventions(result.Items);
                    break;
            }
        }
        catch (Exception)
        {
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NotAvailable(), true);
            await DisplayInterventions();
        }
        finally
        {
            CurrentPage.IsBusy = false;
        }
    }

    /// <summary>
    /// App configuration received in Init; it supplies the label for the title and placeholder text
    /// and is passed to the pages opened from here.
    /// </summary>
    public AppConfigurationView Configuration
    {
        get;
        set
        {
            if (Equals(field, value))
                return;

            field = value;
            NotifyPropertyChanged(nameof(Configuration));
        }
    }

    /// <summary>
    /// Tap-to-open binding: a non-null selection is cleared and announced again right away, so the
    /// list shows nothing selected and the same row can be tapped again. The command then runs with
    /// the tapped item.
    /// </summary>
    public InterventionView SelectedIntervention
    {
        get => _selectedIntervention;
        set
        {
            if (Equals(_selectedIntervention, value))
                return;

            _selectedIntervention = value;
            NotifyPropertyChanged(nameof(SelectedIntervention));

            if (value != null)
            {
                _selectedIntervention = null;
                NotifyPropertyChanged(nameof(SelectedIntervention));

                InterventionSelected.Execute(value);
            }
        }
    }

    private InterventionView _selectedIntervention;

    public ICommand SearchCommand
    {
        get;
        protected set
        {
            if (Equals(field, value))
                return;

            field = value;
            NotifyPropertyChanged(nameof(SearchCommand));
        }
    }

    public ICommand RefreshCommand
    {
        get;
        set
        {
            if (Equals(field, value))
                return;

            field = value;
            NotifyPropertyChanged(nameof(RefreshCommand));
        }
    }

    public ICommand UpcomingInterventionsCommand
    {
        get;
        protected set
        {
            if (Equals(field, value))
                return;

            field = value;
            NotifyPropertyChanged(nameof(UpcomingInterventionsCommand));
        }
    }

    public ICommand MySignUpsCommand
    {
        get;
        protected set
        {
            if (Equals(field, value))
                return;

            field = value;
            NotifyPropertyChanged(nameof(MySignUpsCommand));
        }
    }

    public ICommand AddSignUpsCommand
    {
        get;
        protected set
        {
            if (Equals(field, value))
                return;

            field = value;
            NotifyPropertyChanged(nameof(AddSignUpsCommand));
        }
    }

    /// <summary>
    /// Opens the detail page for a tapped intervention; SelectedIntervention invokes it as well.
    /// </summary>
    public ICommand InterventionSelected
    {
        get;
        protected set
        {
            if (Equals(field, value))
                return;

            field = value;
            NotifyPropertyChanged(nameof(InterventionSelected));
        }
    }
}
