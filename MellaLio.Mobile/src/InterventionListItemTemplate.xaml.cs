/*
 * Defines a MAUI ContentView whose constructor loads its content from the XAML markup.
 */
namespace MellaLio.Mobile;

using Microsoft.Maui.Controls;

public partial class InterventionListItemTemplate : ContentView
{
    public InterventionListItemTemplate()
    {
        InitializeComponent();
    }
}
