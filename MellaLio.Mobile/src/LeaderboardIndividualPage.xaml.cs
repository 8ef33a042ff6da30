/*
 * Loads the page's XAML layout, then binds it to the page model passed to its constructor.
 */
namespace MellaLio.Mobile;

public partial class LeaderboardIndividualPage : BasePage
{
	public LeaderboardIndividualPage(LeaderboardIndividualPageModel vm)
	{
		InitializeComponent();
		this.BindingContext = vm;
	}
}
