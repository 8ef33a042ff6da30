/*
 * Loads the page's XAML layout and binds it to the supplied view model.
 */
namespace MellaLio.Mobile
{
	public partial class CancelRewardRedemptionPage
	{
		public CancelRewardRedemptionPage(CancelRewardRedemptionPageModel vm)
		{
			InitializeComponent();
			BindingContext = vm;
		}
	}
}
