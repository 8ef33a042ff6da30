/*
 * MAUI content view whose visual layout is defined in paired XAML.
 */
using Microsoft.Maui.Controls;

namespace MellaLio.Mobile;

public partial class InterventionSignUpListItemTemplate : ContentView
{
    public InterventionSignUpListItemTemplate()
    {
        // Loads the XAML markup; named elements are unavailable before this call.
        this.InitializeComponent();
    }
}
