/*
 * Mopups popup page whose XAML bindings resolve against the supplied page model.
 */
using Mopups.Pages;

namespace MellaLio.Mobile;

public partial class ConfirmCheckOutPage : PopupPage
{
    public ConfirmCheckOutPage(ConfirmCheckOutPageModel vm)
	{
        InitializeComponent();

		// Bindings declared in the loaded XAML read from this model.
		this.BindingContext = vm;
	}
}
