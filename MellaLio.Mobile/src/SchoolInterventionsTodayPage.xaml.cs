/*
 * Builds the page's components, then binds the injected view model as its data context.
 */
namespace MellaLio.Mobile;

public partial class SchoolInterventionsTodayPage : BasePage
{
	public SchoolInterventionsTodayPage(SchoolInterventionsTodayPageModel vm)
	{
		InitializeComponent();

		// Pages pushed on top of this one show no back-button text.
		NavigationPage.SetBackButtonTitle(this, string.Empty);

		BindingContext = vm;
	}
}
