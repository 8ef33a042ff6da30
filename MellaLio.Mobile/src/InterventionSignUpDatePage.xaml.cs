/*
 * Builds the page's XAML-declared controls, then binds them to the supplied page model.
 */
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile;

public partial class InterventionSignUpDatePage : BasePage
{
	public InterventionSignUpDatePage(InterventionSignUpDatePageModel vm)
	{
		InitializeComponent();

		BindingContext = vm;

	}
}
