using Maui.Controls.Sample.Components;
using Microsoft.Extensions.DependencyInjection;
using MellaLio.Mobile.Utils;
namespace MellaLio.Mobile;

public partial class InterventionUpcomingSignUpsPage : BasePage
{
	public InterventionUpcomingSignUpsPage(InterventionUpcomingSignUpsPageModel vm)
	{
		InitializeComponent();
		// XAML bindings are compiled against this model type through x:DataType.
		this.BindingContext = vm;
	}
}
