/*
 * Content view that builds its layout from its XAML markup when constructed.
 */
using MellaLio.Mobile.Models;
using Microsoft.Maui.Controls;

namespace MellaLio.Mobile;

public partial class CheckInItemTemplate : ContentView
{
    public CheckInItemTemplate()
    {
        InitializeComponent();
    }
}
