/*
 * A reusable content view whose constructor only loads its XAML-defined layout.
 */
namespace MellaLio.Mobile;

using MellaLio.Mobile.Models;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
public partial class GradeLeaderboardItemTemplate : ContentView
{
    public GradeLeaderboardItemTemplate()
    {
        InitializeComponent();
    }
}
