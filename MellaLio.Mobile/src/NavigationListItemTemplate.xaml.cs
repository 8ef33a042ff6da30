/*
 * MAUI content view whose visual content is defined in its paired XAML file.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace MellaLio.Mobile;

public partial class NavigationListItemTemplate : ContentView
{
	public NavigationListItemTemplate()
	{
		// Loads the XAML layout, creating the view's child elements.
		InitializeComponent();
	}
}
