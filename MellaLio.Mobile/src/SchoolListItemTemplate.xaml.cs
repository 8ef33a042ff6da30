/*
 * A MAUI content view whose constructor only builds its XAML-defined layout.
 */
using MellaLio.Mobile.Models;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace MellaLio.Mobile;

public partial class SchoolListItemTemplate : ContentView
{
    public SchoolListItemTemplate()
    {
        // Creates the child controls declared in the paired XAML markup.
        InitializeComponent();
    }
}
