/*
 * Code-behind for a reusable view whose constructor only loads its XAML-defined layout.
 */
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile;

public partial class NotificationListItemTemplate : ContentView
{
	public NotificationListItemTemplate()
	{
		InitializeComponent();
	}
}
