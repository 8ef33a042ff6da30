
/*
 * Builds the page's XAML layout, then binds it to the supplied view model.
 */
namespace MellaLio.Mobile
{
    public partial class InterventionSignUpPage : BasePage
	{
		public InterventionSignUpPage(InterventionSignUpPageModel vm)
		{
			InitializeComponent();
			// XAML bindings resolve against this view model.
			BindingContext = vm;
		}
	}
}
