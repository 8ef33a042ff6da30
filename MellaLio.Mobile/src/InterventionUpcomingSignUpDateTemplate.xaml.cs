/*
 * Code-behind for a XAML content view with no logic of its own.
 */
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class InterventionUpcomingSignUpDateTemplate : ContentView
{
    public InterventionUpcomingSignUpDateTemplate()
    {
        // Builds the compiled XAML layout before any child element can be used.
        InitializeComponent();
    }
}
