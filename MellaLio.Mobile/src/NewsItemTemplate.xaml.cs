/*
 * Code-behind for a content view whose layout is declared in XAML.
 */
namespace MellaLio.Mobile;

public partial class NewsItemTemplate : ContentView
{
	public NewsItemTemplate()
	{
		// Loads the XAML layout; named child elements are unset until this runs.
		InitializeComponent();
	}
}
