/*
 * Gives the page a parameterless constructor that builds its XAML-declared controls.
 */
using System.Reactive.Linq;
using MellaLio.Mobile.Converters;
using MellaLio.Mobile.Services;
using Microsoft.Maui.Controls;

namespace MellaLio.Mobile;

public partial class FlexSessionSignUpDatePage : BasePage
{
	public FlexSessionSignUpDatePage()
	{
		// Named XAML controls stay null until this call runs.
		InitializeComponent();
	}
}
