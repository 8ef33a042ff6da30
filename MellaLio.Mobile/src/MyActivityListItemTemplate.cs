/*
 * A MAUI content view whose constructor only loads its markup-declared layout.
 */
namespace MellaLio.Mobile;

public partial class MyActivityListItemTemplate : Microsoft.Maui.Controls.ContentView
{
	public MyActivityListItemTemplate()
	{
		InitializeComponent();
	}
}
