/*
 * Code-behind for a XAML-defined content view whose constructor only loads its markup.
 */
using MellaLio.Mobile.Models;
using Microsoft.Maui.Controls.Xaml;

namespace MellaLio.Mobile;


public partial class NavigationListAlternateItemTemplate : ContentView
{
    public NavigationListAlternateItemTemplate()
    {
        // Builds the XAML-declared elements; without it the view stays empty.
        InitializeComponent();
    }
}
