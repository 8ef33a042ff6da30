/*
 * Mopups popup page whose XAML binds to the view model its constructor receives.
 */
namespace MellaLio.Mobile;

public partial class ConfirmSignOutPage : Mopups.Pages.PopupPage
{
	public ConfirmSignOutPage(ConfirmSignOutPageModel vm)
	{
		InitializeComponent();
		BindingContext = vm;
	}
}
