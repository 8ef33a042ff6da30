/*
 * Code-behind for a compiled XAML content view; it only loads its markup-defined layout.
 */
namespace MellaLio.Mobile;

using MellaLio.Mobile.Models;

using Microsoft.Maui.Controls.Xaml;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class GroupLeaderboardItemTemplate : ContentView
{
	public GroupLeaderboardItemTemplate()
	{
		// Creates the controls declared in the XAML; without this call the view stays empty.
		InitializeComponent();
	}
}
