/*
 * Builds the page's XAML tree, then binds it to the injected page model.
 */
namespace MellaLio.Mobile;

public partial class LeaderboardGroupPage : BasePage
{
	public LeaderboardGroupPage(LeaderboardGroupPageModel vm)
	{
		InitializeComponent();
        BindingContext = vm;
    }
}
