/*
 * Code-behind for a content view whose layout comes from its paired XAML markup.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Layouts;
namespace MellaLio.Mobile;

public partial class HallPassCompletedListItemTemplate : ContentView
{
	public HallPassCompletedListItemTemplate()
	{
		// Builds the XAML-defined elements; named elements are unset until this runs.
		InitializeComponent();
	}
}
