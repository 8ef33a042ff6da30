/*
 * Builds the leaderboard menu page. On each appearance it reads the configuration passed in at
 * Init and the school fetched for the stored school code, then fills Items with one entry per
 * enabled leaderboard. The view binds to Items and SelectedItem, and picking an entry runs
 * ItemSelected, which pushes the page model for that leaderboard kind. Init must supply a
 * configuration before the page appears; otherwise the page is popped or the stack returns to
 * root.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using MellaLio.Mobile.Models.Enums;
using MellaLio.Mobile.Services;

namespace MellaLio.Mobile;

public class LeaderboardsPageModel : BasePageModel
{
    private readonly ISchoolService _schoolService;

    private AppConfigurationView _configuration;
    private ObservableCollection<NavigationItem> _items;
    private NavigationItem _selectedItem;
    private ICommand _itemSelected;

    public AppConfigurationView Configuration
    {
        get => _configuration;
        set
        {
            if (object.Equals(_configuration, value))
                return;

            _configuration = value;
            NotifyPropertyChanged();
        }
    }

    public ObservableCollection<NavigationItem> Items
    {
        get => _items;
        set
        {
            if (object.Equals(_items, value))
                return;

            _items = value;
            NotifyPropertyChanged();
        }
    }

    /// <summary>
    /// Works as a one-shot trigger rather than lasting state. After a non-null pick it clears
    /// itself back to null and raises the change again so the bound list drops its highlight, then
    /// runs ItemSelected with the picked item. Without the reset, tapping the same entry twice
    /// would hit the equality check and do nothing.
    /// </summary>
    public NavigationItem SelectedItem
    {
        set
        {
            if (object.Equals(_selectedItem, value))
                return;

            _selectedItem = value;
            NotifyPropertyChanged();

            if (value is null)
                return;

            _selectedItem = null;
            NotifyPropertyChanged(nameof(SelectedItem));

            ItemSelected.Execute(value);
        }

        get => _selectedItem;
    }

    public ICommand ItemSelected
    {
        get => _itemSelected;
        protected set
        {
            if (Equals(_itemSelected, value))
                return;

            _itemSelected = value;
            NotifyPropertyChanged();
        }
    }

    public LeaderboardsPageModel(ISchoolService schoolService)
    {
        _schoolService = schoolService;

        // Maps each item type to its page model, and a type not listed in the switch is ignored.
        // The item is dereferenced directly, so the command relies on a non-null argument, which
        // the SelectedItem setter provides.
        ItemSelected = new Command<NavigationItem>((item) =>
        {
            switch (item.Type)
            {
                case NavigationItemType.IndividualLeaderboard:
                    CoreMethods.PushPageModel<LeaderboardIndividualPageModel>();
                    break;
                case NavigationItemType.HouseLeaderboard:
                    CoreMethods.PushPageModel<LeaderboardHousePageModel>();
                    break;
                case NavigationItemType.GradeLeaderboard:
                    CoreMethods.PushPageModel<LeaderboardGradePageModel>();
                    break;
                case NavigationItemType.GroupLeaderboard:
                    CoreMethods.PushPageModel<LeaderboardGroupPageModel>();
                    break;
            }
        });
    }

    /// <summary>
    /// Any non-null argument is cast to AppConfigurationView. With no argument the page closes
    /// itself.
    /// </summary>
    public override void Init(object initData)
    {
        if (initData is not null)
        {
            Configuration = (AppConfigurationView) initData;
        }
        else
        {
            CoreMethods.PopPageModel(false, true);
        }
    }

    public override async void ViewIsAppearing()
    {
        base.ViewIsAppearing();

        await InitializePage();

    }

    private async Task InitializePage()
    {
        if (Configuration.IsNull())
        {
            CoreMethods.PopToRoot(false);
            return;
        }
        
        var school = await _schoolService.GetSchool(Settings.SchoolCode);
        
        // A fresh collection is built on every appearance, so returning to the page replaces the
        // list instead of appending duplicates. Entries keep a fixed order: individual, house,
        // grade, group. For example, if the configuration shows individual and group and the
        // school has a house system, the list holds three entries in that order.
        Items = new ObservableCollection<NavigationItem>();
        
        if (Configuration.ShowIndividualLeaderboard)
        {
            Items.Add(new NavigationItem
            {
                Type = NavigationItemType.IndividualLeaderboard,
                Name = "Leaderboard",
                Icon = "\uF007"
            });
        }

        // Unlike the other entries, the house leaderboard depends on the school record rather than
        // on the app configuration.
        if (school.IsHouseSystemEnabled)
        {
            Items.Add(new NavigationItem
            {
                Type = NavigationItemType.HouseLeaderboard,
                Name = "House Leaderboard",
                Icon = "\uE1B0"
            });
        }

        if (Configuration.ShowGradeLeaderboard)
        {
            Items.Add(new NavigationItem
            {
                Type = NavigationItemType.GradeLeaderboard,
                Name = "Grade Leaderboard",
                Icon = "\uF549"
            });
        }

        if (Configuration.ShowGroupLeaderboard)
        {
            Items.Add(new NavigationItem
            {
                Type = NavigationItemType.GroupLeaderboard,
                Name = "Group Leaderboard",
                Icon = "\uE533"
            });
        }
    }
}
