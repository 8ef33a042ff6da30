/*
 * Loads the help page's XAML and binds it to the given model.
 */
using MellaLio.Mobile;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace MellaLio.Mobile;

public partial class HelpPage : BasePage
{
    public HelpPage(HelpPageModel vm) : base()
    {
        InitializeComponent();
        // Bindings declared in the XAML resolve against this model.
        BindingContext = vm;
    }
}
