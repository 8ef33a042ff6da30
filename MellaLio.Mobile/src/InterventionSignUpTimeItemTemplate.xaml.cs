/*
 * MAUI ContentView code-behind whose visuals come from the paired XAML.
 */
namespace MellaLio.Mobile;
using Microsoft.Maui.Controls;
public partial class InterventionSignUpTimeItemTemplate : ContentView
{
    public InterventionSignUpTimeItemTemplate()
    {
        // Builds the XAML-declared child views; named elements are null until this runs.
        InitializeComponent();
    }
}
