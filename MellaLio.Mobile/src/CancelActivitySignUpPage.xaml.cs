/*
 * Popup page whose XAML bindings resolve against the page model passed in.
 */
using Mopups.Services;

namespace MellaLio.Mobile;

public partial class CancelActivitySignUpPage : Mopups.Pages.PopupPage
{
	public CancelActivitySignUpPage(CancelActivitySignUpPageModel vm)
	{
		InitializeComponent();

		BindingContext = vm;
	}

}
