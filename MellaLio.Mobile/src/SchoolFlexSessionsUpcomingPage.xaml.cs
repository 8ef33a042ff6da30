/*
 * Builds the page, binds it to the supplied view model and blanks its back-button title.
 */
using Microsoft.Maui.Controls;

namespace MellaLio.Mobile;

public partial class SchoolFlexSessionsUpcomingPage : BasePage
{
	public SchoolFlexSessionsUpcomingPage(SchoolFlexSessionsUpcomingPageModel vm)
	{
		InitializeComponent();

		BindingContext = vm;

        // An empty string leaves the back button showing no text.
        NavigationPage.SetBackButtonTitle(this, string.Empty);


    }

}
