/*
 * Code-behind for a MAUI content view whose markup is compiled, adding no behavior of its own.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace MellaLio.Mobile;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class FlexSessionSignUpTimeItemTemplate : ContentView
{
	public FlexSessionSignUpTimeItemTemplate()
	{
		// Builds the child elements declared in the paired XAML.
		InitializeComponent();
	}
}
