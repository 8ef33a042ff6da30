/*
 * Page code-behind that builds its XAML layout, then binds it to the supplied page model.
 */
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile;

public partial class FlexSessionsSignUpDatePage : BasePage
{
	public FlexSessionsSignUpDatePage(FlexSessionsSignUpDatePageModel vm)
	{
		InitializeComponent();
		BindingContext = vm;
	}
}
