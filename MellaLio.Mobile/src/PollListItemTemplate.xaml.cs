/*
 * Code-behind for a view whose layout comes entirely from its XAML.
 */
using MellaLio.Mobile.Models;
using Mopups.Pages;
using Mopups.Services;

namespace MellaLio.Mobile;

public partial class PollListItemTemplate : ContentView
{
	public PollListItemTemplate()
	{
		InitializeComponent();
	}
}
