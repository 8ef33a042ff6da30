/*
 * Builds the XAML-defined page and binds its controls to the supplied page model.
 */
namespace MellaLio.Mobile;

public partial class BeaconFinderPage : BasePage
{
	public BeaconFinderPage(BeaconFinderPageModel vm)
	{
		InitializeComponent();

		BindingContext = vm;
	}
}
