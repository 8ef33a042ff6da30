/*
 * Builds the page's XAML view, then binds it to the given page model.
 */
namespace MellaLio.Mobile;

public partial class LeaderboardHousePage : BasePage
{
	public LeaderboardHousePage(LeaderboardHousePageModel vm)
	{
        InitializeComponent();
        BindingContext = vm;
    }
}
