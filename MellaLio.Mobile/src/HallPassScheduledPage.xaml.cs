/*
 * Loads the page from its XAML and binds it to the view model passed in.
 */
#nullable enable
namespace MellaLio.Mobile;

public partial class HallPassScheduledPage : BasePage
{
    public HallPassScheduledPage(HallPassScheduledPageModel vm)
	{
		InitializeComponent();

		// Pages pushed on top of this one show a back button with no title text.
		NavigationPage.SetBackButtonTitle(this, string.Empty);

		BindingContext = vm;
	}
}
