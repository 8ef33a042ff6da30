/*
 * A MAUI ContentView whose layout is declared in its paired XAML.
 */
using Microsoft.Maui.Controls;

namespace MellaLio.Mobile
{
    public partial class IndividualLeaderboardItemTemplate : ContentView
    {
        public IndividualLeaderboardItemTemplate()
        {
            // Builds the XAML-declared elements; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
