/*
 * Page that builds its XAML layout and binds it to the given view model.
 */
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile;

public partial class MyBehaviorsViewPage : BasePage
{
	public MyBehaviorsViewPage(MyBehaviorsViewPageModel vm)
	{
		InitializeComponent();
		// Markup bindings resolve against this view model.
		BindingContext = vm;
	}
}
