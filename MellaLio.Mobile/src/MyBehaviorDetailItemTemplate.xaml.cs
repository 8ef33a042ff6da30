/*
 * A ContentView whose constructor only builds its XAML-declared layout.
 */
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile;

public partial class MyBehaviorDetailItemTemplate : ContentView
{
	public MyBehaviorDetailItemTemplate ()
	{
		InitializeComponent();
	}
}
