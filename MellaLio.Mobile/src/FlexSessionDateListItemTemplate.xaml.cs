/*
 * A MAUI content view with no logic of its own; its layout is declared in markup.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

using MellaLio.Mobile;using MellaLio.Mobile.Models;

namespace MellaLio.Mobile
{
    public partial class FlexSessionDateListItemTemplate : global::Microsoft.Maui.Controls.ContentView
    {
        public FlexSessionDateListItemTemplate()
        {
             // Builds the elements declared in the paired XAML; without this call the view stays
             // empty.
             InitializeComponent ();
        }
    }
}
