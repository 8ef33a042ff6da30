/*
 * Shows one school news item with buttons for up to three links, an email address and a phone
 * number. Init stores the id passed on navigation in NewsId, and each appearance runs
 * InitializePage, which fetches the item from the school service by that id and sets the two
 * button flags from it. The five commands are built once in the constructor and read NewsItem only
 * when tapped, so they act on whichever item was loaded last. Load failures are swallowed in
 * ViewIsAppearing, which leaves the earlier item and flags on screen.
 */
using System.Windows.Input;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;

namespace MellaLio.Mobile;

/// <summary>
/// Shows one news item selected by the id passed to Init, and reloads it every time the view
/// appears.
/// </summary>
public class NewsItemPageModel : BasePageModel
{
    #region Fields

    /// <summary>
    /// Only InitializePage uses this, once per appearance.
    /// </summary>
    private readonly ISchoolService _schoolService;
    private int _newsId;
    private SchoolNewsView _newsItem;
    private bool _showEmailButton;
    private bool _showPhoneButton;
    private ICommand _linkCommand;
    private ICommand _linkTwoCommand;
    private ICommand _linkThreeCommand;
    private ICommand _emailCommand;
    private ICommand _phoneCommand;

    #endregion // Fields

    #region Properties

    /// <summary>
    /// Changing NewsId raises a change notice but fetches nothing; the new id is used at the next
    /// appearance.
    /// </summary>
    public int NewsId
    {
        get => _newsId;

        set
        {
            if (_newsId == value)
            {
                return;
            }

            _newsId = value;

            NotifyPropertyChanged("NewsId");
        }
    }

    /// <summary>
    /// Stays null until the first load returns; a fetch that throws leaves the previous item in
    /// place.
    /// </summary>
    public SchoolNewsView NewsItem
    {
        get => _newsItem;

        set
        {
            if (Equals(_newsItem, value))
            {
                return;
            }

            _newsItem = value;

            NotifyPropertyChanged("NewsItem");
        }
    }

    /// <summary>
    /// Set only by InitializePage, from the item's HasEmailAddress flag.
    /// </summary>
    public bool ShowEmailButton
    {
        get => _showEmailButton;

        set
        {
            if (_showEmailButton == value)
            {
                return;
            }

            _showEmailButton = value;

            NotifyPropertyChanged("ShowEmailButton");
        }
    }

    public bool ShowPhoneButton
    {
        get => _showPhoneButton;

        set
        {
            if (_showPhoneButton == value)
            {
                return;
            }

            _showPhoneButton = value;

            NotifyPropertyChanged("ShowPhoneButton");
        }
    }

    public ICommand LinkCommand
    {
        get => _linkCommand;

        protected set
        {
            if (Equals(_linkCommand, value))
            {
                return;
            }

            _linkCommand = value;

            NotifyPropertyChanged("LinkCommand");
        }
    }

    public ICommand LinkTwoCommand
    {
        get => _linkTwoCommand;

        protected set
        {
            if (Equals(_linkTwoCommand, value))
            {
                return;
            }

            _linkTwoCommand = value;

            NotifyPropertyChanged("LinkTwoCommand");
        }
    }

    public ICommand LinkThreeCommand
    {
        get => _linkThreeCommand;

        protected set
        {
            if (Equals(_linkThreeCommand, value))
            {
                return;
            }

            _linkThreeCommand = value;

            NotifyPropertyChanged("LinkThreeCommand");
        }
    }

    public ICommand EmailCommand
    {
        get => _emailCommand;

        protected set
        {
            if (Equals(_emailCommand, value))
            {
                return;
            }

            _emailCommand = value;

            NotifyPropertyChanged("EmailCommand");
        }
    }

    public ICommand PhoneCommand
    {
        get => _phoneCommand;

        protected set
        {
            if (Equals(_phoneCommand, value))
            {
                return;
            }

            _phoneCommand = value;

            NotifyPropertyChanged("PhoneCommand");
        }
    }

    #endregion // Properties
    
    #region Constructor

    public NewsItemPageModel(ISchoolService schoolService)
    {
        _schoolService = schoolService;

        // new Uri accepts only an absolute address, so a relative or malformed Link throws from
        // this handler; the same holds for the two link commands below.
        LinkCommand = new Command(async () =>
        {
            await Browser.OpenAsync(new Uri(NewsItem.Link));
        });
        
        LinkTwoCommand = new Command(async () =>
        {
            await Browser.OpenAsync(new Uri(NewsItem.LinkTwo));
        });
        
        LinkThreeCommand = new Command(async () =>
        {
            await Browser.OpenAsync(new Uri(NewsItem.LinkThree));
        });
        
        EmailCommand = new Command(async () =>
        {
            try
            {
                // Any exception from launching the mailto URI is swallowed, so a failed launch
                // does nothing.
                await Launcher.TryOpenAsync(new Uri($"mailto:{NewsItem.EmailAddress}"));
            }
            catch (Exception)
            {
                // ignored
            }
        });
        
        PhoneCommand = new Command(async () =>
        {
            // The tel URI is built from the phone number exactly as stored on the item.
            await Launcher.TryOpenAsync(new Uri($"tel:{NewsItem.PhoneNumber}"));
        });
    }
    #endregion // Constructor

    #region Private Methods 

    private async Task InitializePage()
    {
        // If the service returns null, reading HasEmailAddress below throws; ViewIsAppearing
        // catches it, so NewsItem becomes null while both button flags keep their previous values.
        NewsItem = await _schoolService.GetSchoolNewsView(NewsId);
        // The email and phone buttons follow the item's own flags, not the raw address or number.
        ShowEmailButton = NewsItem.HasEmailAddress;
        ShowPhoneButton = NewsItem.HasPhoneNumber;
    }

    #endregion // Private Methods

    public override void Init(object initData)
    {
        // A non-null initData must be a boxed int, or the cast throws. Null leaves NewsId
        // unchanged, which starts at 0.
        if (initData != null)
        {
            NewsId = (int)initData;
        }
    }

    public override async void ViewIsAppearing()
    {
        // The item is loaded before base.ViewIsAppearing runs.
        try
        {
            // Any failure, from the fetch or from the flag updates, is dropped here so
            // base.ViewIsAppearing still runs.
            await InitializePage();
        }
        catch (Exception)
        {
            // ignored
        }

        base.ViewIsAppearing();
    }
}
