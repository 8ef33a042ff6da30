/*
 * Check-in page bound to an injected page model; it turns list selection off when a swipe starts.
 */
namespace MellaLio.Mobile;

public partial class CheckInPage : BasePage
{
	public CheckInPage(CheckInPageModel vm)
	{
		InitializeComponent();
		BindingContext = vm;

	}

	protected override bool OnBackButtonPressed()
	{
		// Returning true consumes the back press, so the page stays open.
		return true;
	}

	private void DisableSelection(object sender, SwipeStartedEventArgs e)
	{
		ItemListView.SelectionMode = SelectionMode.None;
	}

	private void EnableSelection(object sender, EventArgs e)
	{
		ItemListView.SelectionMode = SelectionMode.Single;
	}
}
