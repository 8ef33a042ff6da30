/*
 * Code-behind for a ContentView whose constructor only loads its XAML-defined content.
 */
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile;

public partial class MyFlexSessionListItemTemplate : ContentView
{
	public MyFlexSessionListItemTemplate()
	{
		InitializeComponent();
	}
}
