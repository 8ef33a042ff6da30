/*
 * A content view whose constructor only builds its declared layout.
 */
namespace MellaLio.Mobile;

using global::Microsoft.Maui.Controls;

public partial class CheckInHistoryItemTemplate : ContentView
{
	public CheckInHistoryItemTemplate()
	{
		// Must run first, so declared child elements exist before use.
		InitializeComponent();
	}
}
