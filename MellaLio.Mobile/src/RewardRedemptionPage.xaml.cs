/*
 * Popup page whose XAML bindings read from the RewardRedemptionPageModel passed in.
 */
using Mopups.Pages;

namespace MellaLio.Mobile;

public partial class RewardRedemptionPage : PopupPage
{
	public RewardRedemptionPage(RewardRedemptionPageModel vm)
	{
		InitializeComponent();
		BindingContext = vm;
	}
}
