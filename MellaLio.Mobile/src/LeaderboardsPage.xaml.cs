/*
 * Builds the leaderboards screen, blanks the back-button text on pages pushed over it, and binds
 * its view model.
 */
namespace MellaLio.Mobile;

public partial class LeaderboardsPage : BasePage
{
    #region Constructors

    public LeaderboardsPage(LeaderboardsPageModel vm)
    {
        InitializeComponent();
        NavigationPage.SetBackButtonTitle(this, string.Empty);
        BindingContext = vm;
    }

    #endregion
}
