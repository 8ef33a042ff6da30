/*
 * Page that builds its XAML-declared controls, then binds them to the injected page model.
 */
using Microsoft.Extensions.DependencyInjection;
namespace MellaLio.Mobile;

public partial class InterventionUpcomingSignUpsPage : BasePage
{
	public InterventionUpcomingSignUpsPage(InterventionUpcomingSignUpsPageModel vm)
	{
		InitializeComponent();
		this.BindingContext = vm;
	}
}
