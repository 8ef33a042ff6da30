/*
 * A MAUI ContentView whose visual content is declared in its paired XAML markup.
 */
using global::System;
using global::System.Collections.Generic;
using global::System.Linq;
using global::System.Text;
using global::System.Threading.Tasks;
using global::Microsoft.Maui;
using global::Microsoft.Maui.Controls;
using global::Microsoft.Maui.Controls.Xaml;

namespace MellaLio.Mobile
{
	public partial class MyBehaviorViewListItemTemplate : global::Microsoft.Maui.Controls.ContentView
	{
		/// <summary>
		/// InitializeComponent is generated from the XAML; it builds the declared elements when the
		/// view is constructed.
		/// </summary>
		public MyBehaviorViewListItemTemplate () => InitializeComponent ();
	}
}
