/*
 * Shows a page whose bindings read from the page model passed in.
 */
namespace MellaLio.Mobile
{
	public partial class HallPassCompletedPage : BasePage
	{
		public HallPassCompletedPage(HallPassCompletedPageModel vm)
		{
			InitializeComponent();

			// Blanks the back-button text shown for this page.
			NavigationPage.SetBackButtonTitle(this, string.Empty);

			BindingContext = vm;
		}
	}
}
