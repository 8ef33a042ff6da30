/*
 * Content view whose constructor only loads the controls defined in its XAML markup.
 */
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile;

public partial class FlexSessionSignUpReplaceTemplate : ContentView
{
	public FlexSessionSignUpReplaceTemplate()
	{
		InitializeComponent();
	}
}
