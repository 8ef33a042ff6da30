/*
 * Content view whose constructor only builds its layout from paired XAML markup.
 */
namespace MellaLio.Mobile;

using MellaLio.Mobile.Models;

public partial class ActivityGridItemTemplate : ContentView
{
	public ActivityGridItemTemplate()
	{
		InitializeComponent();
	}
}
