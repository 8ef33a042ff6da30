/*
 * A MAUI content view whose code-behind only loads its XAML-declared layout, adding no state or
 * behaviour.
 */
using MellaLio.Mobile;

using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using MellaLio.Mobile.Models;
using FFImageLoading.Maui;
namespace MellaLio.Mobile
{
    public partial class GroupItemTemplate : global::Microsoft.Maui.Controls.ContentView
    {

        public GroupItemTemplate()
        {
            // Any code that touches the view's declared elements must come after this call.
            InitializeComponent();
        }
    }
}
