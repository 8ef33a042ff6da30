/*
 * Popup page whose XAML bindings use the view model passed to its constructor.
 */
using UXDivers.Mirimex;

namespace MellaLio.Mobile;

public partial class ActivitySignUpPage : Mopups.Pages.PopupPage
{
	public ActivitySignUpPage(ActivitySignUpPageModel vm)
	{
        InitializeComponent();
        BindingContext = vm;
    }
}
