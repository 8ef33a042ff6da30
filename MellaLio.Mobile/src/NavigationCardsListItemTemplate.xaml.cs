/*
 * Code-behind for a MAUI content view with its XAML compiled at build time.
 */
using Microsoft.Maui.Controls.Xaml;

namespace MellaLio.Mobile;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class NavigationCardsListItemTemplate : ContentView
{
	public NavigationCardsListItemTemplate()
	{
		// Loads the controls declared in the XAML into this view.
		InitializeComponent();
	}
}
