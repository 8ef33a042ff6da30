/*
 * Shows a Mopups popup whose XAML bindings resolve against the given view model.
 */
using Mopups.Pages;

namespace MellaLio.Mobile;

public partial class LocationPermissionPage : PopupPage
{
	public LocationPermissionPage(LocationPermissionPageModel vm)
	{
		InitializeComponent();
		BindingContext = vm;
	}
}
