/*
 * Page that binds its XAML controls to the tickets view model it receives.
 */
namespace MellaLio.Mobile;

public partial class MyTicketsPage : BasePage
{
	public MyTicketsPage(MyTicketsPageModel vm)
	{
		InitializeComponent();
        BindingContext = vm;
	}
}
