/*
 * Code-behind for a MAUI content view whose layout is defined in XAML.
 */
using MellaLio.Mobile.Models;
using Microsoft.Maui.Controls;
using System.Runtime.CompilerServices;

namespace MellaLio.Mobile;

public partial class MyTicketListItemTemplate : ContentView
{
	public MyTicketListItemTemplate()
	{
		// Builds the XAML-declared elements, which don't exist before this call.
		InitializeComponent();
	}
}
