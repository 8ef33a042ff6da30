/*
 * Mopups popup page that builds its XAML layout, then binds it to the given view model.
 */
namespace MellaLio.Mobile;

public partial class ConfirmInterventionSignUpPage : Mopups.Pages.PopupPage
{
	public ConfirmInterventionSignUpPage(ConfirmInterventionSignUpPageModel vm)
	{
		InitializeComponent();
		BindingContext = vm;
	}
}
