/*
 * Mopups popup page whose XAML bindings resolve against the view model passed to its constructor.
 */
using MellaLio.Mobile.Models;
using Mopups.Pages;

namespace MellaLio.Mobile;

public partial class HallPassSelectionPage : PopupPage
{
	public HallPassSelectionPage(HallPassSelectionPageModel vm)
	{
		InitializeComponent();
		BindingContext = vm;
	}
}
