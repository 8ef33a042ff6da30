/*
 * Builds the XAML-defined page and binds its controls to the supplied page model.
 */
using MellaLio.Mobile.Models;
using Microsoft.Maui.Controls;
using UXDivers.Mirimex;

namespace MellaLio.Mobile;

public partial class MyRewardsPage : BasePage
{
    public MyRewardsPage(MyRewardsPageModel vm)
    {
        InitializeComponent();
        // Bindings declared in the XAML resolve against this model.
        BindingContext = vm;
    }
}
