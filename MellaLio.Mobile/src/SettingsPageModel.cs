/*
 * Runs the settings menu. Init takes the AppConfigurationView passed in by navigation, or pops
 * back without it. Each appearance builds a fixed four-item menu, and picking an item goes through
 * SelectedMenuItem to MenuItemSelected, which opens FAQ, contact, the beacon finder, or a sign-out
 * confirmation popup. That popup answers through ReverseInit, where true resets the device via the
 * registration service.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Models.Enums;
using MellaLio.Mobile.Services;

namespace MellaLio.Mobile;

public class SettingsPageModel : BasePageModel
{
    private readonly IRegistrationService _registrationService;
    private AppConfigurationView _configuration;
    private ObservableCollection<NavigationItem> _menuItems;
    private NavigationItem _selectedMenuItem;
    private ICommand _menuItemSelected;
    
    private void InitializePage()
    {
        // Depends on Init having stored a configuration first; without one, navigation returns to
        // the root page.
        if (this.Configuration.IsNull())
        {
            CoreMethods.PopToRoot(false);
            return;
        }

        // Only four types are listed here, so the UpdateSettings case in MenuItemSelected is not
        // reachable from this menu.
        List<NavigationItem> _result = new List<NavigationItem>
        {
            new NavigationItem()
            {
                Type = NavigationItemType.Faq,
                Name = "FAQ",
                Description = "Frequently asked questions",
                Icon = "\uF059",
            },
            new NavigationItem()
            {
                Type = NavigationItemType.Contact,
                Name = "Contact",
                Description = "View school contact information",
                Icon = "\u2709",
            },
            new NavigationItem()
            {
                Type = NavigationItemType.BeaconFinder,
                Name = "Beacon Finder",
                Description = "Locate nearby iBeacons for testing",
                Icon = "\uF1EB",
            },
            new NavigationItem()
            {
                Type = NavigationItemType.SignOut,
                Name = "Sign Out",
                Description = "Sign out on this device",
                Icon = "\uF08B",
            },
        };

        MenuItems = new ObservableCollection<NavigationItem>(_result);
    }

    public SettingsPageModel(IRegistrationService registrationService)
    {
        this._registrationService = registrationService;
        
        // Menu types without a matching case fall through the switch and do nothing.
        MenuItemSelected = new Command<NavigationItem>(async menuItem =>
        {
            switch (menuItem.Type)
            {
                case NavigationItemType.Faq:
                    this.CoreMethods.PushPageModel<FaqPageModel>(true);
                    break;
                case NavigationItemType.Contact:
                    this.CoreMethods.PushPageModel<HelpPageModel>(true);
                    break;
                case NavigationItemType.BeaconFinder:
                    this.CoreMethods.PushPageModel<BeaconFinderPageModel>(true);
                    break;
                case NavigationItemType.UpdateSettings:
                    // Sets the stored change date to AppConstants.DefaultDate, then confirms with
                    // a notification popup.
                    Settings.ConfigurationChangeDate = AppConstants.DefaultDate;
                    
                    Alert a = new Alert("Updated Settings", "School settings have been updated");
                    await this.CoreMethods.PushPopupPageModel<NotificationAlertPageModel>(a, true);
                    break;
                case NavigationItemType.SignOut:
                    // The confirmation popup's answer returns through ReverseInit below.
                    await this.CoreMethods.PushPopupPageModel<ConfirmSignOutPageModel>(this, null, true);
                    break;
            }
        });
    }
    
    public override void Init(object initData)
    {
        // Without navigation data there is no configuration to show, so the page closes itself.
        if (initData.IsNotNull())
        {
            this.Configuration = (AppConfigurationView)initData;
        }
        else
        {
            this.CoreMethods.PopPageModel(false, true);
        }
    }

    public override async void ReverseInit(object data)
    {
        // Only a boolean true starts the reset; false or any other data is ignored.
        if (data is bool)
        {
            bool _confirmSignOut = (bool)data;
            if (_confirmSignOut)
            {
                await _registrationService.ResetDevice(this);
            }
        }
    }
    
    public override void ViewIsAppearing()
    {
        base.ViewIsAppearing();
        
        InitializePage();
    }

    public AppConfigurationView Configuration
    {
        get => this._configuration;
        set
        {
            if (Equals(this._configuration, value)) return;
            this._configuration = value;
            NotifyPropertyChanged();
        }
    }

    public ObservableCollection<NavigationItem> MenuItems
    {
        get => this._menuItems;
        set
        {
            if (Equals(this._menuItems, value)) return;
            this._menuItems = value;
            NotifyPropertyChanged();
        }
    }

    public NavigationItem SelectedMenuItem
    {
        get => this._selectedMenuItem;
        set
        {
            if (Equals(this._selectedMenuItem, value)) return;
            this._selectedMenuItem = value;
            NotifyPropertyChanged();
            // After notifying the selection, the field is cleared back to null and notified again,
            // so the list shows no lasting highlight. Because the value always returns to null,
            // tapping FAQ twice passes the Equals check both times.
            if (value.IsNotNull())
            {
                // Writing the field directly avoids re-entering this setter; the captured value is
                // still what gets executed.
                this._selectedMenuItem = null;
                NotifyPropertyChanged();
                this.MenuItemSelected.Execute(value);
            }
        }
    }

    public ICommand MenuItemSelected
    {
        get => this._menuItemSelected;
        protected set
        {
            if (Equals(this._menuItemSelected, value)) return;
            this._menuItemSelected = value;
            NotifyPropertyChanged();
        }
    }
}
