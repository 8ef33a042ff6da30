/*
 * Scans for iBeacons in a region built from AppConstants.BeaconUuid, then fills SchoolBeacons with
 * details for each distinct major number found. FindBeaconsCommand starts StartRanging, which
 * checks internet, location permission and beacon access in turn, then reads the device location
 * through DisplayCurrentLocation before ranging for four seconds. Results are looked up one major
 * at a time through the school service and appended to the list. The subscription in _scanner and
 * the location CancellationTokenSource are shared with ViewIsDisappearing, which disposes or
 * cancels them when the page goes away.
 */
using System.Collections.ObjectModel;
using System.Reactive.Linq;
using System.Windows.Input;
using Controls.UserDialogs.Maui;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;
using Microsoft.Maui.Networking;
using Shiny;
using Shiny.Beacons;

namespace MellaLio.Mobile;

public class BeaconFinderPageModel : BasePageModel
{
    private readonly ISchoolService _schoolService;
    private readonly IPermissionsService _permissionsService;
    private readonly IBeaconRangingManager _beaconManager;
    private readonly ICheckInService _checkInService;
    
    /// <summary>
    /// Holds the ranging subscription while a scan runs and is null otherwise; ViewIsDisappearing
    /// uses this to decide whether the loading HUD is still up.
    /// </summary>
    IDisposable? _scanner;
    /// <summary>
    /// Replaced with a new source on each location request, so ViewIsDisappearing can only cancel
    /// the most recent one.
    /// </summary>
    CancellationTokenSource? cts;

    private ObservableCollection<SchoolBeaconView> _schoolBeacons;
    private string _latitude;
    private string _longitude;
    private string _accessStateString;
    private ICommand _helpCommand;
    private ICommand _findBeaconsCommand;
    private ICommand _clearBeaconsCommand;
    
    private async Task StartRanging()
    {
        // check internet
        if (Connectivity.NetworkAccess != NetworkAccess.Internet)
        {
            await this.CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.InternetRequired(), true);
            return;
        }

        // check and request location permission
        var _permissionStatus = await _permissionsService.CheckAndRequestLocationPermission();
        if (_permissionStatus != Microsoft.Maui.ApplicationModel.PermissionStatus.Granted)
        {
            await this.CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.LocationAccessRequired(), true);
            return;
        }
        
        await Task.Delay(500);
        
        UserDialogs.Instance.ShowLoading("Searching for iBeacons...");

        // The access result is stored as text for PermissionsDisplay whether or not it is
        // Available, so the page shows the reason a scan was refused.
        AccessState _beaconStatus = await this._beaconManager.RequestAccess();
        this.AccessStateString = _beaconStatus.ToString();
        
        // Location is read before the access check, so coordinates still appear when Bluetooth is
        // unavailable.
        await DisplayCurrentLocation();
        
        if (_beaconStatus != AccessState.Available)
        {
            UserDialogs.Instance.HideHud();
            await this.CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.BluetoothRequired(), true);
            return;
        }
        else
        {
            // Collects every ranging reading, so one beacon can appear many times. The same list
            // also serves as the lock gate for Synchronize.
            var _beaconList = new List<Beacon>();
            // Synchronize serializes notifications on _beaconList so the Add calls never overlap.
            // TakeUntil ends the stream when the 4-second timer fires, which runs the completion
            // handler below.
            this._scanner = this._beaconManager
                .WhenBeaconRanged(new BeaconRegion("school", AppConstants.BeaconUuid))
                .Synchronize(_beaconList).TakeUntil(Observable.Timer(TimeSpan.FromSeconds(4)))
                .Subscribe(x =>
                {
                    _beaconList.Add(x);
                }, ex =>
                {
                    // The HUD and popup are touched on the main thread. Clearing _scanner first
                    // stops ViewIsDisappearing from hiding the HUD a second time.
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        this._scanner?.Dispose();
                        this._scanner = null;
                        
                        UserDialogs.Instance.HideHud();
                        
                        Alert _error = new Alert()
                        {
                            Title = "Bluetooth Error",
                            Message = ex.Message,
                        };
                        
                        await this.CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(_error, true);
                    });
                }, () =>
                {
                    // Runs once the 4-second window closes and turns the collected readings into
                    // rows.
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        this._scanner?.Dispose();
                        this._scanner = null;
                        
                        if (_beaconList.IsNotNullOrEmpty())
                        {
                            List<SchoolBeaconView> _schoolBeacons = new List<SchoolBeaconView>();

                            // Minor numbers are ignored. For example, readings with majors 7, 7
                            // and 12 cause two lookups, for 7 and 12, awaited one after another.
                            IEnumerable<ushort> _majors = _beaconList.Select(x => x.Major).Distinct();
                            foreach (var _major in _majors)
                            {
                                var _result = await _schoolService.GetRemoteBeacon(_major);
                                // A failed lookup still produces a row named "Unknown" with the
                                // major number, so a detected beacon is never dropped from the
                                // list.
                                if (_result.IsSuccessful)
                                {
                                    SchoolBeaconView _beaconView = new SchoolBeaconView()
                                    {
                                        Name = _result.Item.Name ?? String.Empty,
                                        Number = _major,
                                        Description = _result.Item.Description ?? String.Empty,
                                        Owner = _result.Item.Owner ?? String.Empty,
                                        Location = _result.Item.Location ?? String.Empty,
                                    };
                                    _schoolBeacons.Add(_beaconView);
                                }
                                else
                                {
                                    SchoolBeaconView _beaconView = new SchoolBeaconView()
                                    {
                                        Name = "Unknown",
                                        Number = _major,
                                    };   
                                    _schoolBeacons.Add(_beaconView);
                                }
                            }
                            
                            if (_schoolBeacons.IsNotNullOrEmpty())
                            {
                                // Appends to the existing rows, so repeated scans accumulate
                                // entries until ClearBeaconsCommand empties the list or the page
                                // appears again.
                                this.SchoolBeacons.AddRange(_schoolBeacons);
                            }
                        }

                        UserDialogs.Instance.HideHud();
                        
                        // The not-found popup depends only on raw readings. If beacons were
                        // detected but every lookup failed, the "Unknown" rows are shown instead.
                        if (_beaconList.IsNullOrEmpty())
                        {
                            await this.CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.BeaconsNotFound(), true);
                        }
                    });
                });
        }
    }
    
    /// <summary>
    /// Creates a fresh cancellation source for the request. If no location is returned, the
    /// previous Latitude and Longitude stay as they were.
    /// </summary>
    private async Task DisplayCurrentLocation()
    {
        cts = new CancellationTokenSource();
        
        // get location
        Location location = await this._checkInService.GetCurrentLocation(cts);
        if (location.IsNotNull())
        {
            // double.ToString uses the current culture, so the decimal separator in the display
            // follows the device locale.
            this.Latitude = location.Latitude.ToString();
            this.Longitude = location.Longitude.ToString();
        }
    }
    
    public BeaconFinderPageModel(ISchoolService schoolService, IPermissionsService permissionsService, IBeaconRangingManager beaconManager, ICheckInService checkInService)
    {
        this._schoolService = schoolService;
        this._permissionsService = permissionsService;
        this._beaconManager = beaconManager;
        this._checkInService = checkInService;
        
        HelpCommand = new Command(() => this.CoreMethods.PushPageModel<BeaconFinderHelpPageModel>(null, true, true));
        FindBeaconsCommand = new Command(async () => await this.StartRanging());
        // Empties the current collection in place; bound views update without a property change.
        ClearBeaconsCommand = new Command(() => this.SchoolBeacons.Clear());
    }
    
    public override void ViewIsAppearing()
    {
        base.ViewIsAppearing();

        // A new empty collection on each appearance discards results from any earlier visit.
        this.SchoolBeacons = new ObservableCollection<SchoolBeaconView>();
    }

    public override void ViewIsDisappearing()
    {
        if (this._scanner != null)
        {
            UserDialogs.Instance.HideHud();
        }
        this._scanner?.Dispose();
        this._scanner = null;
        
        // Cancels an outstanding location request so it does not complete after the page has gone.
        if(cts != null && !cts.IsCancellationRequested)
        {
            cts.Cancel();
        }
        
        base.ViewIsDisappearing();
    }
    
    public ObservableCollection<SchoolBeaconView> SchoolBeacons
    {
        get => this._schoolBeacons;
        set
        {
            if (Equals(this._schoolBeacons, value)) return;
            this._schoolBeacons = value;
            this.NotifyPropertyChanged();
        }
    }

    public string Latitude
    {
        get => this._latitude;
        set
        {
            // LocationDisplay is derived from this value, so it is notified alongside it.
            if (string.Equals(this._latitude, value, StringComparison.Ordinal)) return;
            this._latitude = value;
            this.NotifyPropertyChanged(nameof(LocationDisplay));
            this.NotifyPropertyChanged();
        }
    }

    public string Longitude
    {
        get => this._longitude;
        set
        {
            if (string.Equals(this._longitude, value, StringComparison.Ordinal)) return;
            this._longitude = value;
            this.NotifyPropertyChanged(nameof(LocationDisplay));
            this.NotifyPropertyChanged();
        }
    }
    
    /// <summary>
    /// Empty until the first scan sets AccessStateString; afterwards it reads, for example,
    /// "Access: Available".
    /// </summary>
    public string PermissionsDisplay
    {
        get
        {
            if (!String.IsNullOrEmpty(this.AccessStateString))
            {
                return $"Access: {this.AccessStateString}";
            }
            else
            {
                return String.Empty;
            }
        }
    }

    public string AccessStateString
    {
        get => this._accessStateString;
        set
        {
            if (string.Equals(this._accessStateString, value, StringComparison.Ordinal)) return;
            this._accessStateString = value;
            this.NotifyPropertyChanged(nameof(PermissionsDisplay));
            this.NotifyPropertyChanged();
        }
    }
    
    /// <summary>
    /// Only Latitude is tested, because DisplayCurrentLocation always sets both coordinates
    /// together.
    /// </summary>
    public string LocationDisplay
    {
        get
        {
            if (!String.IsNullOrEmpty(this.Latitude))
            {
                return $"Current Location: {this.Latitude}, {this.Longitude}";
            }
            else
            {
                return String.Empty;
            }
        }
    }
    
    public ICommand HelpCommand
    {
        get => this._helpCommand;
        protected set
        {
            if (Equals(this._helpCommand, value)) return;
            this._helpCommand = value;
            NotifyPropertyChanged();
        }
    }

    public ICommand FindBeaconsCommand
    {
        get => this._findBeaconsCommand;
        set
        {
            if (Equals(this._findBeaconsCommand, value)) return;
            this._findBeaconsCommand = value;
            NotifyPropertyChanged();
        }
    }

    public ICommand ClearBeaconsCommand
    {
        get => this._clearBeaconsCommand;
        set
        {
            if (Equals(this._clearBeaconsCommand, value)) return;
            this._clearBeaconsCommand = value;
            NotifyPropertyChanged();
        }
    }
}
