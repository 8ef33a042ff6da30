/*
 * Builds the page's XAML view, then binds it to the supplied page model.
 */
namespace MellaLio.Mobile;

public partial class HealthCheckPage : BasePage
{
	public HealthCheckPage(HealthCheckPageModel vm)
	{
		InitializeComponent();
		// Bindings declared in the XAML resolve against this model.
		BindingContext = vm;
	}
}
