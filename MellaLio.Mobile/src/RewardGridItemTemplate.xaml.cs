/*
 * Reusable content view whose constructor only builds the layout declared in its paired XAML.
 */
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile;

public partial class RewardGridItemTemplate : ContentView
{
    public RewardGridItemTemplate()
    {
        InitializeComponent();
    }
}
