/*
 * Builds the flex-session sign-up date page and binds the page model passed into its constructor
 * as its data context.
 */
using CommunityToolkit.Maui.Core.Extensions;
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile;

public partial class FlexSessionSignUpDatePage : BasePage
{
	public FlexSessionSignUpDatePage(FlexSessionSignUpDatePageModel vm)
	{
		InitializeComponent();
		BindingContext = vm;
	}
}
