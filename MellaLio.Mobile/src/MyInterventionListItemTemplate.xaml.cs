/*
 * Code-behind for a list item view whose layout is declared in XAML.
 */
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile;

public partial class MyInterventionListItemTemplate : ContentView
{
    public MyInterventionListItemTemplate()
    {
        // Builds the controls declared in the paired XAML markup.
        this.InitializeComponent();
    }
}
