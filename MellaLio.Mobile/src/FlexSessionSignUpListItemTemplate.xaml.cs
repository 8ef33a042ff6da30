/*
 * Code-behind for a reusable view whose constructor builds its XAML-defined layout.
 */
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile;

public partial class FlexSessionSignUpListItemTemplate : ContentView
{
	public FlexSessionSignUpListItemTemplate()
	{
		InitializeComponent();
	}
}
