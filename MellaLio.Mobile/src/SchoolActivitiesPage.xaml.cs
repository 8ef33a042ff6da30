/*
 * Page whose bindings resolve against the view model passed into its constructor.
 */
using Microsoft.Maui.Controls;
namespace MellaLio.Mobile;
public partial class SchoolActivitiesPage : BasePage
{
	public SchoolActivitiesPage(SchoolActivitiesPageModel vm)
	{
		InitializeComponent();
		BindingContext = vm;
		// Pages pushed on top of this one show a back button without text.
		NavigationPage.SetBackButtonTitle(this, string.Empty);
	}
}
