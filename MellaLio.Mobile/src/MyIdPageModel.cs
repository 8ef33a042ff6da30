using System.Collections.ObjectModel;
using System.Windows.Input;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Models.Enums;
using MellaLio.Mobile.Services;

namespace MellaLio.Mobile;

/// <summary>
/// View model for the student ID tab. It holds the school configuration, the person, the paged
/// badges, the barcode and QR carousels, and a clock that ticks every second.
/// </summary>
public class MyIdPageModel : BasePageModel
{
    #region Fields

    private readonly ISchoolService _schoolService;
    private readonly IPersonService _personService;
    private readonly IRegistrationService _registrationService;
    private readonly ILoggingService _loggingService;

    private AppConfigurationView _configuration;
    private PersonView _person;
    private ObservableCollection<List<PersonBadgeView>> _badges;
    private ObservableCollection<BarcodeDisplay> _barcodeItems;
    private ObservableCollection<BarcodeDisplay> _qrItems;
    private bool _enableCarouselLoop;
    private bool _showBarcodeItems;
    private bool _showQRItems;
    private bool _isAnimationEnabled;
    private int _barcodeColumn;
    private int _qrColumn;
    private DateTime _currentDateTime;
    private ICommand _refreshCommand;
    private ICommand _lifelineCommand;
    private ICommand _photoCommand;
    private ICommand _badgeSelected;
    private ICommand _showBarcodeCommand;
    private ICommand _showQRCommand;

    #endregion // Fields
    #region Properties
    
    public AppConfigurationView Configuration
    {
        get => _configuration;

        set
        {
            // Changes are detected by reference or Equals, so assigning the same object again
            // raises nothing.
            if (Equals(_configuration, value))
            {
                return;
            }

            _configuration = value;

            // SchoolTitle and GradeLevelSchoolYearDisplay are computed from Configuration and have
            // no setters, so they must be raised here.
            NotifyPropertyChanged("SchoolTitle");
            NotifyPropertyChanged("GradeLevelSchoolYearDisplay");
            NotifyPropertyChanged("Configuration");
        }
    }

    public PersonView Person
    {
        get => _person;

        set
        {
            if (Equals(_person, value))
            {
                return;
            }

            _person = value;

            // GradeLevelSchoolYearDisplay depends on both Person and Configuration, so both
            // setters must raise it.
            NotifyPropertyChanged("GradeLevelSchoolYearDisplay");
            NotifyPropertyChanged("Person");
        }
    }

    public ObservableCollection<List<PersonBadgeView>> Badges
    {
        get => _badges;

        set
        {
            if (Equals(_badges, value))
            {
                return;
            }

            _badges = value;

            // HasBadges is derived from Badges and is only refreshed by this notification.
            NotifyPropertyChanged("HasBadges");
            NotifyPropertyChanged("Badges");
        }
    }

    public ObservableCollection<BarcodeDisplay> BarcodeItems
    {
        get => _barcodeItems;

        set
        {
            if (Equals(_barcodeItems, value))
            {
                return;
            }

            _barcodeItems = value;

            NotifyPropertyChanged("BarcodeItems");
        }
    }

    public ObservableCollection<BarcodeDisplay> QrItems
    {
        get => _qrItems;

        set
        {
            if (Equals(_qrItems, value))
            {
                return;
            }

            _qrItems = value;

            NotifyPropertyChanged("QrItems");
        }
    }

    public bool EnableCarouselLoop
    {
        get => _enableCarouselLoop;

        set
        {
            if (_enableCarouselLoop == value)
            {
                return;
            }

            _enableCarouselLoop = value;

            NotifyPropertyChanged("EnableCarouselLoop");
        }
    }

    public bool ShowBarcodeItems
    {
        get => _showBarcodeItems;

        set
        {
            if (_showBarcodeItems == value)
            {
                return;
            }

            _showBarcodeItems = value;

            NotifyPropertyChanged("ShowBarcodeItems");
        }
    }

    public bool ShowQRItems
    {
        get => _showQRItems;

        set
        {
            if (_showQRItems == value)
            {
                return;
            }

            _showQRItems = value;

            NotifyPropertyChanged("ShowQRItems");
        }
    }

    public bool IsAnimationEnabled
    {
        get => _isAnimationEnabled;

        set
        {
            if (_isAnimationEnabled == value)
            {
                return;
            }

            _isAnimationEnabled = value;

            NotifyPropertyChanged("IsAnimationEnabled");
        }
    }

    public string SchoolTitle =>
        Configuration.IsNotNull()
            ? Configuration.Title
            : string.Empty;

    /// <summary>
    /// Stays empty until both Configuration and Person are loaded, then reads as "GradeLevelDisplay
    /// (SchoolYearName)".
    /// </summary>
    public string GradeLevelSchoolYearDisplay =>
        Configuration.IsNotNull() && Person.IsNotNull()
            ? $"{Person.GradeLevelDisplay} ({Configuration.SchoolYearName})"
            : string.Empty;

    public bool HasBadges => Badges.IsNotNullOrEmpty();

    public int BarcodeColumn
    {
        get => _barcodeColumn;

        set
        {
            if (_barcodeColumn == value)
            {
                return;
            }

            _barcodeColumn = value;

            NotifyPropertyChanged("BarcodeColumn");
        }
    }

    public int QrColumn
    {
        get => _qrColumn;

        set
        {
            if (_qrColumn == value)
            {
                return;
            }

            _qrColumn = value;

            NotifyPropertyChanged("QrColumn");
        }
    }

    public DateTime CurrentDateTime
    {
        get => _currentDateTime;

        set
        {
            // DateTime comparison is by ticks, so each new DateTime.Now differs and the clock
            // notifies on every tick.
            if ((DateTime.Equals(_currentDateTime, value)))
            {
                return;
            }

            _currentDateTime = value;

            NotifyPropertyChanged("CurrentDateTime");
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

            NotifyPropertyChanged("RefreshCommand");
        }
    }

    public ICommand LifelineCommand
    {
        get => _lifelineCommand;

        protected set
        {
            if (Equals(_lifelineCommand, value))
            {
                return;
            }

            _lifelineCommand = value;

            NotifyPropertyChanged("LifelineCommand");
        }
    }

    public ICommand PhotoCommand
    {
        get => _photoCommand;

        protected set
        {
            if (Equals(_photoCommand, value))
            {
                return;
            }

            _photoCommand = value;

            NotifyPropertyChanged("PhotoCommand");
        }
    }

    public ICommand BadgeSelected
    {
        get => _badgeSelected;

        protected set
        {
            if (Equals(_badgeSelected, value))
            {
                return;
            }

            _badgeSelected = value;

            NotifyPropertyChanged("BadgeSelected");
        }
    }

    public ICommand ShowBarcodeCommand
    {
        get => _showBarcodeCommand;

        protected set
        {
            if (Equals(_showBarcodeCommand, value))
            {
                return;
            }

            _showBarcodeCommand = value;

            NotifyPropertyChanged("ShowBarcodeCommand");
        }
    }

    public ICommand ShowQRCommand
    {
        get => _showQRCommand;

        protected set
        {
            if (Equals(_showQRCommand, value))
            {
                return;
            }

            _showQRCommand = value;

            NotifyPropertyChanged("ShowQRCommand");
        }
    }

    #endregion // Properties
    #region Constructor

    public MyIdPageModel(ISchoolService schoolService, IPersonService personService, IRegistrationService registrationService, ILoggingService loggingService)
    {
        _schoolService = schoolService;
        _personService = personService;
        _registrationService = registrationService;
        _loggingService = loggingService;
        CurrentDateTime = DateTime.Now;

        // Returning true keeps the timer repeating. Nothing in this class stops it.
        Application.Current.Dispatcher.StartTimer(TimeSpan.FromSeconds(1), () =>
        {
            CurrentDateTime = DateTime.Now;
            return true;
        });

        // UpdatePerson runs before InitializePage, which then reads the local person view.
        RefreshCommand = new Command(async () =>
        {
            await UpdatePerson();
            await InitializePage();
        });

        LifelineCommand = new Command(() =>
        {
            CoreMethods.PushPageModel<LifelinePageModel>(Configuration, false, true);
        });

        PhotoCommand = new Command(() =>
        {
            CoreMethods.PushPageModel<PhotoPageModel>(Person);
        });

        ShowBarcodeCommand = new Command(() =>
        {
            // The two flags are always set as a pair, so exactly one carousel flag is true after a
            // tap.
            ShowBarcodeItems = true;
            ShowQRItems = false;
        });

        ShowQRCommand = new Command(() =>
        {
            ShowBarcodeItems = false;
            ShowQRItems = true;
        });

        BadgeSelected = new Command<PersonBadgeView>(badge =>
        {
            // The placeholder default badge does nothing when tapped.
            if (badge.IsDefault)
            {
                return;
            }

            // Discounts badges open the discounts list instead of the badge detail page.
            if (badge.Type == BadgeTypes.Discounts)
            {
                CoreMethods.PushPageModel<SchoolDiscountsPageModel>();
                return;
            }
            
            CoreMethods.PushPageModel<BadgePageModel>(badge);
        });
    }

    #endregion // Constructor

    #region Private Methods

    private async Task GetConfiguration()
    {
        var appConfigurationView = await _schoolService.GetAppConfigurationView(Settings.SchoolCode);

        // A null configuration resets the device registration and leaves Configuration at its
        // previous value.
        if (appConfigurationView.IsNull())
        {
            await _registrationService.ResetDevice(this);   
            return;
        }

        Configuration = appConfigurationView;
    }

    private async Task InitializePage()
    {
        await GetConfiguration();

        if (Configuration.IsNull())
        {
            return;
        }

        // This only replaces an existing PrimaryColor resource and never adds the key.
        if (Application.Current.Resources.ContainsKey("PrimaryColor"))
        {
            Application.Current.Resources["PrimaryColor"] = Settings.ThemeColor;
        }

        var personView = await _personService.GetLocalPersonView(Settings.SchoolCode);

        // With no local person, the badges and barcodes keep whatever they held before.
        if (personView.IsNull())
        {
            return;
        }

        Person = personView;

        var badgesView = await _personService.GetPersonBadgesView();

        // A null or empty badge list becomes a single placeholder, so there is always at least one
        // page.
        if (badgesView.IsNullOrEmpty())
        {
            var defaultList = new List<PersonBadgeView>
            {
                new PersonBadgeView(AppConstants.DefaultBadgeImageFileName)
            };

            badgesView = defaultList;
        }

        var pagedBadgeList = new List<List<PersonBadgeView>>();

        // Badges are split into pages of five; for example, 12 badges give pages of 5, 5 and 2.
        const int itemsPerPage = 5;
        var tempList = new List<PersonBadgeView>();

        foreach (var badge in badgesView)
        {
            tempList.Add(badge);
            if (tempList.Count != itemsPerPage)
            {
                continue;
            }

            // The page is copied before tempList is cleared; otherwise every page would share the
            // same list and end up empty.
            pagedBadgeList.Add(new List<PersonBadgeView>(tempList));
            tempList.Clear();
        }

        // Adds the trailing partial page, which is skipped when the count is an exact multiple of
        // five.
        if (tempList.Count > 0)
        {
            pagedBadgeList.Add(new List<PersonBadgeView>(tempList));
        }
        Badges = new ObservableCollection<List<PersonBadgeView>>(pagedBadgeList);
        InitializeBarcodes(personView);
    }

    private void InitializeBarcodes(PersonView person)
    {
        BarcodeColumn = (Configuration.DefaultBarcodeType == BarcodeTypes.Barcode) ? 0 : 1;
        QrColumn = (uint)Configuration.DefaultBarcodeType == 0 ? 0 : 1;

        // Both flags follow the configured default; if the default is neither type, both are
        // false.
        ShowBarcodeItems = Configuration.DefaultBarcodeType == BarcodeTypes.Barcode;
        ShowQRItems = Configuration.DefaultBarcodeType == BarcodeTypes.QrCode;

        var personBarcodeItems = new List<BarcodeDisplay>();
        var personQrItems = new List<BarcodeDisplay>();

        // With a secondary number, each carousel holds the primary id first and then the secondary
        // id labelled with SecondaryIdLabel. Otherwise each holds only the primary id.
        if (person.HasSecondaryNumber)
        {
            personBarcodeItems.Add(new BarcodeDisplay(BarcodeDisplayTypes.BarcodeId, person.Number));

            personBarcodeItems.Add(new BarcodeDisplay(
                BarcodeDisplayTypes.BarcodeSecondaryId,
                person.SecondaryNumber,
                Configuration.SecondaryIdLabel));

            personQrItems.Add(new BarcodeDisplay(BarcodeDisplayTypes.QrCodeId, person.Number));
            personQrItems.Add(new BarcodeDisplay(BarcodeDisplayTypes.QrCodeSecondaryId,
                person.SecondaryNumber,
                    Configuration.SecondaryIdLabel));
        }
        else
        {
            personBarcodeItems.Add(new BarcodeDisplay(BarcodeDisplayTypes.BarcodeId, person.Number));
            personQrItems.Add(new BarcodeDisplay(BarcodeDisplayTypes.QrCodeId, person.Number));
        }

        // Looping is only considered when both carousels have more than one item.
        if (personBarcodeItems.Count > 1 && personQrItems.Count > 1)
        {
            var animationsDisabled = false;

#if ANDROID
            var contentResolver = Platform.AppContext.ContentResolver;
            // Android global animation scales default to 1.0 when unset. All three at 0 means
            // system animations are off, and looping is then disabled.
            float animDuration = global::Android.Provider.Settings.Global.GetFloat(contentResolver, global::Android.Provider.Settings.Global.AnimatorDurationScale, 1.0f);
            float animTransition = global::Android.Provider.Settings.Global.GetFloat(contentResolver, global::Android.Provider.Settings.Global.TransitionAnimationScale, 1.0f);
            float animWindow = global::Android.Provider.Settings.Global.GetFloat(contentResolver, global::Android.Provider.Settings.Global.WindowAnimationScale, 1.0f);

            animationsDisabled = animDuration == 0 && animTransition == 0 && animWindow == 0;
#endif

            EnableCarouselLoop = !animationsDisabled;
        }

        // The collections are replaced rather than mutated, so the setters raise change
        // notifications.
        BarcodeItems = new ObservableCollection<BarcodeDisplay>(personBarcodeItems);
        QrItems = new ObservableCollection<BarcodeDisplay>(personQrItems);
    }

    private async Task UpdatePerson()
    {
        // Without internet, an alert is shown and nothing is fetched; callers still go on to
        // InitializePage with local data.
        if (Connectivity.NetworkAccess != NetworkAccess.Internet)
        {
            await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.NoInternet());

            return;
        }

        try
        {
            // IsBusy is cleared in finally, so it resets after success, after a handled result,
            // and after an exception.
            CurrentPage.IsBusy = true;

            var remoteData = await _personService.GetRemotePerson();

            switch (remoteData.Response)
            {
                case RemoteDataResultTypes.Unauthorized:
                    // The alert is shown before the school registration is reset.
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.Unauthorized());
                    await _registrationService.ResetSchoolRegistration(this);
                    break;
                case RemoteDataResultTypes.Error:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.GeneralError());
                    break;
                case RemoteDataResultTypes.AppUpdateRequired:
                    await CoreMethods.PushPopupPageModel<ErrorAlertPageModel>(ErrorMessages.AppUpdateRequired());
                    break;
                // NotFound and any unlisted result take no action.
                case RemoteDataResultTypes.NotFound:
                default:
                    break;
            }
        }
        catch (Exception)
        {
            return;
        }
        finally
        {
            CurrentPage.IsBusy = false;
        }
    }

    #endregion // Private Methods

    /// <summary>
    /// Base is only called after both the remote update and the page reload have finished.
    /// </summary>
    public override async void ViewTabIsAppearing()
    {
        await UpdatePerson();
        await InitializePage();

        base.ViewTabIsAppearing();
    }
}
