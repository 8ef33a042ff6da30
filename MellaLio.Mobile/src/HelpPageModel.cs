/*
 * Shows the school's contact details. On each appearance it loads the AppConfigurationView for
 * Settings.SchoolCode and pops the page if none is returned. Otherwise it sets flags that choose
 * between a contact section, with name, email and phone parts toggled individually, and a default
 * message. EmailCommand and CallCommand read the address and number from Configuration when they
 * run, so they rely on that load having completed.
 */
using System.Windows.Input;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Services;

namespace MellaLio.Mobile;

public class HelpPageModel : BasePageModel
{
    private readonly ISchoolService _schoolService;
    private AppConfigurationView _configuration;
    private bool _showDefaultMessage;
    private bool _showContact;
    private bool _hasContactName;
    private bool _hasContactEmailAddress;
    private bool _hasContactPhoneNumber;
    private ICommand _emailCommand;
    private ICommand _callCommand;
    
    /// <summary>
    /// Only the branch that applies is set to true; neither flag is reset here, so a value set on
    /// an earlier appearance remains.
    /// </summary>
    private async Task InitializePage()
    {
        this.Configuration = await _schoolService.GetAppConfigurationView(Settings.SchoolCode);
        if (this.Configuration.IsNull())
        {
            // A null configuration leaves nothing to show, so the page removes itself instead of
            // rendering empty sections.
            this.CoreMethods.PopPageModel(false, true);
            return;
        }

        if (this.Configuration.HasContact)
        {
            this.ShowContact = true;
            
            this.HasContactName = this.Configuration.HasContactName;
            this.HasContactEmailAddress = this.Configuration.HasContactEmailAddress;
            this.HasContactPhoneNumber = this.Configuration.HasContactPhoneNumber;
        }
        else
        {
            this.ShowDefaultMessage = true;
        }
    }
    
    public HelpPageModel(ISchoolService schoolService)
    {
        this._schoolService = schoolService;
        
        // Configuration is read when the command executes, not when it is created, so the
        // constructor can run before any configuration is loaded.
        EmailCommand = new Command(async () => await EmailHelpers.CreateEmailMessage("5-Star Students", this.Configuration.ContactEmailAddress));
        // Builds a tel: URI from the stored number, for example "tel:5550100". TryOpenAsync
        // reports failure instead of throwing when no app can handle the scheme.
        CallCommand = new Command(async () => await Microsoft.Maui.ApplicationModel.Launcher.TryOpenAsync(new Uri($"tel:{this.Configuration.ContactPhoneNumber}")));
    }
    
    public AppConfigurationView Configuration
    {
        get => this._configuration;
        set
        {
            if (Equals(this._configuration, value)) return;
            this._configuration = value;
            this.NotifyPropertyChanged();
        }
    }
    
    public bool ShowDefaultMessage
    {
        get => this._showDefaultMessage;
        set
        {
            if (this._showDefaultMessage == value) return;
            this._showDefaultMessage = value;
            NotifyPropertyChanged();
        }
    }

    public bool ShowContact
    {
        get => this._showContact;
        set
        {
            if (this._showContact == value) return;
            this._showContact = value;
            NotifyPropertyChanged();
        }
    }

    public bool HasContactName
    {
        get => this._hasContactName;
        set
        {
            if (this._hasContactName == value) return;
            this._hasContactName = value;
            NotifyPropertyChanged();
        }
    }
    
    public bool HasContactEmailAddress
    {
        get => this._hasContactEmailAddress;
        set
        {
            if (this._hasContactEmailAddress == value) return;
            this._hasContactEmailAddress = value;
            NotifyPropertyChanged();
        }
    }

    public bool HasContactPhoneNumber
    {
        get => this._hasContactPhoneNumber;
        set
        {
            if (this._hasContactPhoneNumber == value) return;
            this._hasContactPhoneNumber = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    /// Prefixes the platform version string with "v"; for example, "2.3.1" becomes "v2.3.1".
    /// </summary>
    public string AppVersionDisplay => $"v{AppInfo.VersionString}";
    
    /// <summary>
    /// Navigation data is ignored; the page obtains everything it needs from the school service.
    /// </summary>
    public override void Init(object initData)
    {
        
    }

    /// <summary>
    /// Being async void, the view does not wait for the load; bindings update when the fetch
    /// completes.
    /// </summary>
    public override async void ViewIsAppearing()
    {
        await InitializePage();
    }

    public ICommand EmailCommand
    {
        get => this._emailCommand;
        protected set
        {
            if (Equals(this._emailCommand, value)) return;
            this._emailCommand = value;
            NotifyPropertyChanged();
        }
    }

    public ICommand CallCommand
    {
        get => this._callCommand;
        protected set
        {
            if (Equals(this._callCommand, value)) return;
            this._callCommand = value;
            NotifyPropertyChanged();
        }
    }
}
