/*
 * Shows a popup whose XAML bindings read from the constructor-supplied view model.
 */
using Mopups.Pages;

namespace MellaLio.Mobile;

public partial class EmailAuthenticationPage : PopupPage
{
	public EmailAuthenticationPage (EmailAuthenticationPageModel vm)
	{
		this.InitializeComponent();
		this.BindingContext = vm;
	}
}
