/*
 * MAUI ContentView code-behind; its visual content is defined in XAML.
 */
using Microsoft.Maui.Controls;

namespace MellaLio.Mobile
{
    public partial class MyMenuItemTemplate : ContentView
    {
        public MyMenuItemTemplate()
        {
            // Builds the XAML-declared elements; they are unavailable before this call.
            InitializeComponent();
        }
    }
}
