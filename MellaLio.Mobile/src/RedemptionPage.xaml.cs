/*
 * Builds the page's controls and binds them to the supplied page model.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;

namespace MellaLio.Mobile;

public partial class RedemptionPage : BasePage
{
	public RedemptionPage(RedemptionPageModel vm)
	{
		InitializeComponent();
        // Bindings declared in the markup resolve against this view model.
        this.BindingContext = vm;
    }
}
