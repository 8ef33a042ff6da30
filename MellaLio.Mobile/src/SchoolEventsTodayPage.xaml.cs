/*
 * Builds the XAML page and binds it to the injected page model.
 */
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile;

public partial class SchoolEventsTodayPage : BasePage
{
	public SchoolEventsTodayPage(SchoolEventsTodayPageModel vm)
	{
		InitializeComponent();
		// Empty title hides the back-button text on pages pushed from this one.
		NavigationPage.SetBackButtonTitle(this, string.Empty);
		BindingContext = vm;
	}
}
