/*
 * Content view whose constructor only loads its paired XAML layout.
 */
namespace MellaLio.Mobile;

using Models;

public partial class HouseLeaderboardItemTemplate : ContentView
{
    public HouseLeaderboardItemTemplate()
    {
        // Builds the XAML-declared elements; named children are null before this call.
        this.InitializeComponent();
    }
}
